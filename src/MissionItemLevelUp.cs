/*
 * Shows the tiered player-level mission, with the same flow as the puzzle-completion tiers but
 * reading TaskDataLevelUp and the playerLevel config. The current target picks the coin reward
 * from levelRewards, and init draws stars, description, reward, progress and the status panel. On
 * claim, the old tier's reward is captured before claim advances the target, and then coins are
 * granted. The new tier's labels and star animation are applied only when the last coin of the
 * flight lands.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;
public class MissionItemLevelUp : MissionItemDailyBase {
	
	playerLevel serverData;
	
	
	void Start () {
		
		serverData = MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.playerLevel;
		init ();
		
	}
	
	void Update () {
		
	}
	
	public void init(){
		
		
		int currentStar = TaskDataLevelUp.getCurrentStar ();
		
		setStar (currentStar);
		int target = TaskDataLevelUp.getCurrentTarget ();
		
		Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_playerlevelu", target);
		
		
		int progress = TaskDataLevelUp.getProgress ();
		// The reward lookup uses the target level as its key, so target 5 reads levelRewards[5].
		int reward = serverData.levelRewards [target];
		
		iconReward.sprite = getCoinSprite (reward);
		iconReward.SetNativeSize ();

		textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",reward,MultiUtils.GetString("str_coins")));

		slider.fillAmount = (float)(progress) / target;
		this.progress.text =  progress+"/"+target;
		
		targetDes.text = string.Empty + TaskDataLevelUp.getCurrentTarget ();
		
		
		initStatusPanel ();
	}
	
	
	private void initStatusPanel(){
		int currentStatus = TaskDataLevelUp.getStatus ();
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
		
		// Captured before claim, which advances the target, so the payout and the flight match the
		// tier just completed.
		int oldTarget = TaskDataLevelUp.getCurrentTarget ();
		int oldReward = serverData.levelRewards [oldTarget];
		
		TaskDataLevelUp.claim();
		
		int currentTarget = TaskDataLevelUp.getCurrentTarget ();
		int currentReward = serverData.levelRewards [currentTarget];
		
		int progress = TaskDataLevelUp.getProgress ();
		
		slider.fillAmount = (float)(progress) / currentTarget;
		this.progress.text =  progress+"/"+currentTarget;
		
		int currentStar = TaskDataLevelUp.getCurrentStar ();
		
		GameData.GetPlayerData().AddCoinFromMission(oldReward, enCoinChangeType.mission, enCoinChangeMissionType.m_lvup, false, 0f);

		// On Left, the gold label counts from Coin minus oldReward up to Coin, since the coins
		// were added just before.
		FlyPanelController.showFlyAnim (iconReward.transform.position,animSecondPos.transform.position,animEndpos.transform.position,oldReward,
			(FlyPanelController.CoinType coinType, float animTime) => {
				if (FlyPanelController.CoinType.First == coinType) {
					goldText.DoIntValueTween(GameData.GetPlayerData().Coin-oldReward, GameData.GetPlayerData().Coin, animTime);
					goldInfoUI.showCoinReachAnim(animTime);
				}
				// Labels switch to the new tier only here, so they do not change under the flying
				// coins.
				if(FlyPanelController.CoinType.Last == coinType){
					//重新设置数据
					targetDes.text = string.Empty + currentTarget;
					textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",currentReward,MultiUtils.GetString("str_coins")));
					Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_playerlevelu", currentTarget);
					
					showStarAnim(currentStar-1);
					disableInterceptTouch();
				}
			});
		
		// Status is read after claim, so it describes the new tier: 1 keeps claim available, 0
		// returns to go-now, and other values play the finish animation.
		int currentStatus = TaskDataLevelUp.getStatus ();
		if (currentStatus == 1) {
			showClaimAction();
			
		} else if (currentStatus == 0) {
			
			showGoToAction();
		} else {
			
			showFinishAnim();
		}
	}
	
	public void onGoNowClicked(){
		Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop(Pelvavik.UIType.MissionView, true);
	}
	
}
