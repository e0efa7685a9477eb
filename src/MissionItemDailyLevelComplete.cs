/*
 * Shows the daily puzzle-completion mission with a coin reward. Start reads the target and reward
 * from the server config, and init fills the text, reward icon, progress and one of two buttons;
 * init never switches to a finish panel. Claiming updates TaskDataDailyLevelComplete, redraws
 * progress from the updated data, grants coins and plays the coin flight.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;
public class MissionItemDailyLevelComplete : MissionItemDailyBase {

	dailyPuzzleCompleted serverData;
	
	
	void Start () {
		
		serverData = MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyPuzzleCompleted;
		init ();
		
	}
	
	void Update () {
		
	}
	
	public void init(){
		Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_Complete{0}L", serverData.Target);
		targetDes.text = string.Empty + serverData.Target;
		iconReward.sprite = getCoinSprite (serverData.Reward);
		iconReward.SetNativeSize ();
		textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",serverData.Reward,MultiUtils.GetString("str_coins")));
		slider.fillAmount = TaskDataDailyLevelComplete.getProgress () * 1.0f / serverData.Target;
		progress.text = TaskDataDailyLevelComplete.getProgress () + "/" + serverData.Target;

		// Only status 1 shows the claim button; every other status, finished ones included, shows
		// go-now.
		if (TaskDataDailyLevelComplete.getStatus () == 1) {
			claim.gameObject.SetActive (true);
			goNow.gameObject.SetActive (false);
		} else {
			claim.gameObject.SetActive (false);
			goNow.gameObject.SetActive (true);
		}
	}
	
	public void onClaimClicked(){
		base.onClaimClicked ();

		TaskDataDailyLevelComplete.claim();

		// Progress is redrawn right after claim, so the bar reflects the task data's updated count
		// before the animation plays.
		slider.fillAmount = TaskDataDailyLevelComplete.getProgress () * 1.0f / serverData.Target;
		progress.text = TaskDataDailyLevelComplete.getProgress () + "/" + serverData.Target;

		GameData.GetPlayerData().AddCoinFromMission(serverData.Reward, enCoinChangeType.mission, enCoinChangeMissionType.m_daily_levelpass, false, 0f);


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

		//每日任务完成一次后，重新完成需要点击前往完成，领奖
		int currentStatus = TaskDataDailyLevelComplete.getStatus ();
		// For statuses 1 and 0, touch is released at once instead of waiting for the last coin;
		// other statuses leave that to the flight callback.
		if (currentStatus == 1) {
			disableInterceptTouch();
			showClaimAction();
			
		} else if (currentStatus == 0) {
			disableInterceptTouch();
			showGoToAction();
		} else {
			
			showFinishAnim();
		}
	}

	public void onGoNowClicked(){
		Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop(Pelvavik.UIType.MissionView, true);
	}
	
}
