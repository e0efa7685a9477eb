/*
 * Shows the daily play-time mission with a coin reward. Start reads the target and reward from the
 * server config, and init draws the description, reward, progress bar and status panel from
 * TaskDataDailyGameTime. A TASK_GAME_TIME_UPDATE UI event reruns init, which redraws the whole
 * item. Claiming updates the task data first, then grants coins and plays the coin flight, and
 * finally picks the next panel from the refreshed status.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItemDailyGameTime : MissionItemDailyBase {


	/// <summary>
	/// Config block read once in Start; both init and the claim handler depend on it.
	/// </summary>
	dailyGameTime serverData;


	void Awake () {
		Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener (enUIEventID.TASK_GAME_TIME_UPDATE,
			new HUIEventManager.OnUIEventHandler (updateTime));
	}
	

	void OnDestroy(){
		Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener (enUIEventID.TASK_GAME_TIME_UPDATE,
			new HUIEventManager.OnUIEventHandler (updateTime));
	}

	void Start () {

		serverData =  MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyGameTime;
		init ();

	}



	void Update () {
	
	}


	public void init(){

		Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_playgamefor1", serverData.Target);

		iconReward.sprite = getCoinSprite (serverData.Reward);
		textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",serverData.Reward,MultiUtils.GetString("str_coins")));
		iconReward.SetNativeSize ();

		// Multiplying by 1.0f forces float division, so progress 3 with Target 10 fills 0.3
		// instead of the integer 0.
		slider.fillAmount = TaskDataDailyGameTime.getProgress () * 1.0f / serverData.Target;
		progress.text = TaskDataDailyGameTime.getProgress () + "/" + serverData.Target;

		initStatusPanel ();
	}


	private void initStatusPanel(){
		int currentStatus = TaskDataDailyGameTime.getStatus ();
		// Status 1 shows the claim button and 0 shows the go-now button; any other value swaps the
		// action panel for the finish panel.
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
		TaskDataDailyGameTime.claim();


		//获得金币
		GameData.GetPlayerData().AddCoinFromMission(serverData.Reward, enCoinChangeType.mission, enCoinChangeMissionType.m_daily_timesum, false, 0f);


		// The callback runs per coin group. On Left, the gold label counts up from Coin minus
		// Reward to Coin, which assumes the coins were already added just above: with 550 coins
		// after a reward of 50, it tweens from 500 to 550. On Last, touch blocking ends.
		FlyPanelController.showFlyAnim (iconReward.transform.position,animSecondPos.transform.position,animEndpos.transform.position,serverData.Reward,
			(FlyPanelController.CoinType coinType, float animTime) => {
				if (FlyPanelController.CoinType.First == coinType) {
					goldText.DoIntValueTween(GameData.GetPlayerData().Coin-serverData.Reward, GameData.GetPlayerData().Coin, animTime);
					goldInfoUI.showCoinReachAnim(animTime);
				}
				if(FlyPanelController.CoinType.Last == coinType){
					disableInterceptTouch();
				}
			});

		int currentStatus = TaskDataDailyGameTime.getStatus ();
		if (currentStatus == 1) {
			showClaimAction();

		} else if (currentStatus == 0) {

			showGoToAction();
		} else {

			showFinishAnim();
		}
	}
	private void updateTime(HUIEvent huiEvent){
		init ();
	}
	public void onGoNowClicked(){
		Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop(Pelvavik.UIType.MissionView, true);
	}

}
