/*
 * Shows the daily hint-use mission, whose reward is a hint discount rather than coins. Start reads
 * the target and reward from the server config, and init draws progress and the claim, go-now or
 * finished panel from TaskDataDailyHint. Claiming updates the task data, calls
 * GameData.AddHalfOverTime with a fixed 3600, plays the single-sprite reward popup, and then
 * chooses the next panel from the refreshed status.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;
public class MissionItemDailyHint : MissionItemDailyBase {
	
	dailyHint serverData;
	
	
	void Start () {
		
		serverData =  MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyHint;
		init ();
		
	}


	
	public void init(){
		
		Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_Usehintfor5t", serverData.Target);
		
		iconReward.sprite = getOneSprite (serverData.Reward);
		textReward.transform.GetOrAddComponent<MultiText>().SetKey("str_hint50off");
		iconReward.SetNativeSize ();
		
		// Float multiply avoids integer division, so 2 of 5 fills 0.4.
		slider.fillAmount = TaskDataDailyHint.getProgress () * 1.0f / serverData.Target;
		progress.text = TaskDataDailyHint.getProgress () + "/" + serverData.Target;
		
		initStatusPanel ();
	}
	
	
	private void initStatusPanel(){
		int currentStatus = TaskDataDailyHint.getStatus ();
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
		TaskDataDailyHint.claim();

		GameData.AddHalfOverTime (3600);

		// Touch stays blocked until the popup's completion callback runs.
		doOneSpriteAnim(oneSprite.GetSprite(GetRewardBigIco(serverData.Reward)),()=>{
			disableInterceptTouch ();
		});
		
		int currentStatus = TaskDataDailyHint.getStatus ();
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
