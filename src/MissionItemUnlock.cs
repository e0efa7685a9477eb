/*
 * Shows the mission for unlocking one mini-game, chosen per instance by the serialized gameName.
 * Init sets the game's icon from the gameIcons array, a localized title and description, and the
 * coin reward from unlockGameCoin; the status comes from TaskDataUnlock for that game. Claiming
 * grants the coins with the usual coin flight. The go-now button routes the player to the home
 * view and asks it to locate this game.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;
public class MissionItemUnlock : MissionItemDailyBase {
	
	unlock serverData;
	public Image gameIcon;
	public Text title;
	/// <summary>
	/// Searched by sprite name in GetSprite, so the names must match the IcoName values from the
	/// game info.
	/// </summary>
	public Sprite[] gameIcons;

	public GameType gameName;
	
	
	void Start () {
		
		serverData = MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.unlock;
		init ();
		
	}
	
	void Update () {
		
	}
	
	public void init(){
		gameIcon.sprite =  GetSprite (LocalGlobalSetting.UIGameInfo.TryGet (gameName).IcoName);
		Des.text = MultiUtils.GetString("str_Unlock")+" "+GameConfig.GetLocalDisplayName (gameName);
		title.text = MultiUtils.GetString("str_Unlock")+" "+GameConfig.GetLocalDisplayName (gameName);

		// The key is the enum name of gameName, so the config must use the same spelling.
		int reward = serverData.unlockGameCoin [gameName+""];
		
		iconReward.sprite = getCoinSprite (reward);
		iconReward.SetNativeSize ();
		textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",reward,MultiUtils.GetString("str_coins")));
		
		
		initStatusPanel ();
	}
	
	
	private void initStatusPanel(){
		int currentStatus = TaskDataUnlock.getStatus (gameName);
		if (currentStatus == 1) {
			panelAction.SetActive (true);
			panelFinish.SetActive (false);
			claim.gameObject.SetActive (true);
			goNow.gameObject.SetActive (false);
			
		} else if (currentStatus == 0) {
			panelAction.SetActive (true);
			panelFinish.SetActive (false);
			claim.gameObject.SetActive (false);
			goNow.gameObject.SetActive (true);
		} else {
			panelAction.SetActive (false);
			panelFinish.SetActive (true);
		}

	}
	
	public void onClaimClicked(){
		base.onClaimClicked ();
		
		
		//更新数据
		TaskDataUnlock.claim(gameName);
		
		//获得金币
		int coin = serverData.unlockGameCoin [gameName+""];

		GameData.GetPlayerData().AddCoinFromMission(coin, enCoinChangeType.mission, enCoinChangeMissionType.m_unlock, false, 0f);
		
		FlyPanelController.showFlyAnim (iconReward.transform.position,animSecondPos.transform.position,animEndpos.transform.position,coin,
		                                (FlyPanelController.CoinType coinType, float animTime) => {
			if (FlyPanelController.CoinType.First == coinType) {
				goldText.DoIntValueTween(GameData.GetPlayerData().Coin-coin, GameData.GetPlayerData().Coin, animTime);
				goldInfoUI.showCoinReachAnim(animTime);
			}
			if(FlyPanelController.CoinType.Last == coinType){
				disableInterceptTouch();
			}
		});
		
		int currentStatus = TaskDataUnlock.getStatus (gameName);
		if (currentStatus == 1) {
			showClaimAction();
			
		} else if (currentStatus == 0) {
			
			showGoToAction();
		} else {
			showFinishAnim();
		}
	}




	public void onGoNowClicked(){
		//通知游戏解锁
		if (PelvavikSceneManager.IsHome ()) {
			//关闭任务界面
			Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop (Pelvavik.UIType.MissionView, false);

			// At home the home view already exists, so it can be asked to locate the game right
			// after the mission view is popped.
			HomeView homeView = Pelvavik.Singleton<Pelvavik.UIManager>.Instance.GetSingleUI(Pelvavik.UIType.HomeView, false).GetComponent<HomeView>();
			homeView.LocalteTheUnlockGameType(gameName);
		} else {
			
			Singleton<ContextManager>.Instance.PopAll(null);
			// Elsewhere the same lookup runs in the load callback, after the home scene has been
			// loaded.
			PelvavikSceneManager.DelayLoadToHome(0,true , () => {
				HomeView homeView = Pelvavik.Singleton<Pelvavik.UIManager>.Instance.GetSingleUI(Pelvavik.UIType.HomeView, false).GetComponent<HomeView>();
				homeView.LocalteTheUnlockGameType(gameName);
			});
		}

	}


	/// <summary>
	/// Linear scan by name that returns the first match, or null when no sprite has that name.
	/// </summary>
	public Sprite GetSprite(string spriteName){
		foreach (Sprite sprite in gameIcons) {
			if (sprite.name == spriteName) {
				return sprite;
			}
		}
		return null;
	}
}
