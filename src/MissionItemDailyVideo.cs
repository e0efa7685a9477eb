/*
 * Shows the daily video-watch mission, rewarded with a hint discount. Start reads the target and
 * reward from the server config, and a TASK_GAME_VIDEO_UPDATE UI event reruns init so progress is
 * redrawn. Claiming updates TaskDataDailyVideo, calls GameData.AddHalfOverTime with a fixed 3600
 * and plays the single-sprite popup. The go-now button either closes the mission view or leaves
 * the current scene for home.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;
public class MissionItemDailyVideo : MissionItemDailyBase {
	
	dailyVideo serverData;
	
	
	void Start () {
		
		serverData =  MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyVideo;
		init ();
		
	}
	
	
	/// <summary>
	/// The listener is added in Awake and removed in OnDestroy with an equivalent delegate, so
	/// subscribe and unsubscribe stay paired for the object's lifetime.
	/// </summary>
	void Awake () {
		Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener (enUIEventID.TASK_GAME_VIDEO_UPDATE,
		                                                             new HUIEventManager.OnUIEventHandler (updateItem));
	}
	
	
	void OnDestroy(){
		Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener (enUIEventID.TASK_GAME_VIDEO_UPDATE,
		                                                                new HUIEventManager.OnUIEventHandler (updateItem));
	}
	
	public void init(){
		
		Des.transform.GetOrAddComponent<MultiText> ().SetFormatText ("str_Watchvideofo", serverData.Target);
		
		iconReward.sprite = getOneSprite (serverData.Reward);
		textReward.transform.GetOrAddComponent<MultiText>().SetKey("str_hint50off");
		iconReward.SetNativeSize ();
		
		// Float multiply keeps a fractional fill, so 1 of 3 gives about 0.33.
		slider.fillAmount = TaskDataDailyVideo.getProgress () * 1.0f / serverData.Target;
		progress.text = TaskDataDailyVideo.getProgress () + "/" + serverData.Target;
		
		initStatusPanel ();
	}
	
	
	private void initStatusPanel(){
		int currentStatus = TaskDataDailyVideo.getStatus ();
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
		TaskDataDailyVideo.claim();

		GameData.AddHalfOverTime (3600);
		doOneSpriteAnim(oneSprite.GetSprite(GetRewardBigIco(serverData.Reward)),()=>{
			disableInterceptTouch ();
		});
		
		int currentStatus = TaskDataDailyVideo.getStatus ();
		if (currentStatus == 1) {
			showClaimAction();
			
		} else if (currentStatus == 0) {
			
			showGoToAction();
		} else {
			
			showFinishAnim();
		}
	}
	private void updateItem(HUIEvent huiEvent){
		init ();
	}
	public void onGoNowClicked(){
		// At home, closing the mission view is enough; elsewhere every context is popped before
		// the delayed load to home.
		if (PelvavikSceneManager.IsHome ()) {
			Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop (Pelvavik.UIType.MissionView, true);
		} else {
			Singleton<ContextManager>.Instance.PopAll(null);
			PelvavikSceneManager.DelayLoadToHome(0,true);
		}
	}
	
}
