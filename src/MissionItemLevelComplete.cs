/*
 * Shows the tiered puzzle-completion mission. The current target, star count and progress come
 * from TaskDataLevelComplete, and the coin reward is looked up in the server's levelRewards by
 * target value. Claiming advances the task to its next tier, so the handler reads the old target
 * and reward before calling claim and the new ones after. Coins for the old tier are granted at
 * once, while the new tier's text and the star animation wait until the last flying coin arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;
public class MissionItemLevelComplete : MissionItemDailyBase {

	puzzleCompleted serverData;
	
	
	void Start () {
		
		serverData = MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.puzzleCompleted;
		init ();
		
	}
	
	void Update () {
		
	}
	
	public void init(){
	
			
		int currentStar = TaskDataLevelComplete.getCurrentStar ();
		
		setStar (currentStar);
		int target = TaskDataLevelComplete.getCurrentTarget ();
		
		Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_Complete{0}L", target);
		
		
		int progress = TaskDataLevelComplete.getProgress ();
		// levelRewards is indexed by the target value itself, so every target the task data can
		// return needs an entry.
		int reward = serverData.levelRewards [target];
		
		iconReward.sprite = getCoinSprite (reward);
		iconReward.SetNativeSize ();

		textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",reward,MultiUtils.GetString("str_coins")));

		// The cast makes the division floating point, so progress 4 against target 10 fills 0.4.
		slider.fillAmount = (float)(progress) / target;
		this.progress.text =  progress+"/"+target;
		
		targetDes.text = string.Empty + TaskDataLevelComplete.getCurrentTarget ();


		initStatusPanel ();
	}


	private void initStatusPanel(){
		int currentStatus = TaskDataLevelComplete.getStatus ();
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

		// Read before claim because claim moves the task to the next target; reading afterwards
		// would pay the next tier's reward.
		int oldTarget = TaskDataLevelComplete.getCurrentTarget ();
		int oldReward = serverData.levelRewards [oldTarget];

		TaskDataLevelComplete.claim();

		int currentTarget = TaskDataLevelComplete.getCurrentTarget ();
		int currentReward = serverData.levelRewards [currentTarget];

		int progress = TaskDataLevelComplete.getProgress ();

		// Bar and counter switch to the new target at once, for example from 10/10 to 10/20 if the
		// next target is 20, while the labels stay on the old tier until the Last callback.
		slider.fillAmount = (float)(progress) / currentTarget;
		this.progress.text =  progress+"/"+currentTarget;

		int currentStar = TaskDataLevelComplete.getCurrentStar ();
		
		GameData.GetPlayerData().AddCoinFromMission(oldReward, enCoinChangeType.mission, enCoinChangeMissionType.m_levelsum, false, 0f);
		

		FlyPanelController.showFlyAnim (iconReward.transform.position,animSecondPos.transform.position,animEndpos.transform.position,oldReward,
			(FlyPanelController.CoinType coinType, float animTime) => {
				if (FlyPanelController.CoinType.First == coinType) {
					goldText.DoIntValueTween(GameData.GetPlayerData().Coin-oldReward, GameData.GetPlayerData().Coin, animTime);
					goldInfoUI.showCoinReachAnim(animTime);
				}
				if(FlyPanelController.CoinType.Last == coinType){
					//重新设置数据
					targetDes.text = string.Empty + currentTarget;
					textReward.transform.GetOrAddComponent<MultiText>().SetFixedText("str_coins",string.Format("{0} {1}",currentReward,MultiUtils.GetString("str_coins")));
					Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_Complete{0}L", currentTarget);
					
					// Passes one less than the new star count to the star animation.
					showStarAnim(currentStar-1);
					disableInterceptTouch();
				}
			});

		int currentStatus = TaskDataLevelComplete.getStatus ();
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
