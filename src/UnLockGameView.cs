/*
 * Popup that offers a locked game mode for coins, a reward-video trial, or entry. OnEnter builds
 * the layout and subscribes to the ad manager's reward-video events, and OnExit removes them. A
 * completed video from this popup's source sets isWatchVideo, and the close event that follows
 * runs nextToAction, which records a trial unlock and routes to the game. The button handlers log
 * a POPUP_unlock analytics event tagged with the click, preview state and scene.
 */
using System.Collections;
using System.Collections.Generic;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class UnLockGameView : AnimateView
{
	[SerializeField]
	private Text txtUnlockLevel;
	[SerializeField]
	private Text txtBtnVideo;
	[SerializeField]
	private Text txtUnlockCoin;
	[SerializeField]
	private Text txtGameName;

	[SerializeField]
	private StatuImage statuImage;

	[SerializeField]
	private GameObject btnEnter;
	[SerializeField]
	private GameObject btnVideo;
	[SerializeField]
	private GameObject unlockObject;

	/// <summary>
	/// Set only by a completed video from this popup's source and cleared on each OnEnter, so a
	/// close event without a completion grants nothing.
	/// </summary>
	private bool isWatchVideo = false;
	/// <summary>
	/// Source tag passed to showRewardVideo and compared in both ad callbacks, which ignore events
	/// from videos started elsewhere.
	/// </summary>
	private static readonly string STR_VIDEOFROM = VideoClickFrom.preview.ToString();
	private string str_default_desc = string.Empty;

	public override void OnEnter(BaseContext context)
	{
		SetActive(true);
		InitUI();
		base.OnEnter(context);
		isWatchVideo = false;
		AdsManager.Instance.onRewardVideoClose += OnRewardVideoClose;
        AdsManager.Instance.onRewardVideoComplete += OnRewardVideoComplete;
	}

	public override void OnResume(BaseContext context)
	{

	}

	public override void OnPause(BaseContext context)
	{

	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		AdsManager.Instance.onRewardVideoClose -= OnRewardVideoClose;
		AdsManager.Instance.onRewardVideoComplete -= OnRewardVideoComplete;
	}
	
	protected override void OnExitAnimateEnd(BaseContext context)
	{
		SetActive(false);
	}

	protected void InitUI()
	{
		var gameType = LevelManager.gameType.ToString();
		int unlockLevel = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameLevel(gameType);
		int coin = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameCoin(gameType);

		// Chooses btnEnter and btnVideo from the temporary unlock record; both branches below set
		// btnEnter again, so only the btnVideo choice survives.
		InitTempUnlockButtons();
		var tempUnlock = ((UnLockGameContext)context).IsTempUnlock;
		// A temporary unlock hides btnEnter and centres the panel at x 0 with width 363; otherwise
		// the panel moves to x -261 with width 263 beside the visible btnEnter.
		if (tempUnlock)
		{
			btnEnter.SetActive(false);

			var tempVect =  unlockObject.gameObject.transform.localPosition;
			unlockObject.gameObject.transform.localPosition = new Vector3(0,tempVect.y,tempVect.z);

			var tempRect = unlockObject.GetComponent<RectTransform>();
			Vector2 tempRectSize = tempRect.sizeDelta;
			tempRect.sizeDelta = new Vector2(363,tempRectSize.y);
		}
		else
		{
			btnEnter.SetActive(true);

			var tempVect =  unlockObject.gameObject.transform.localPosition;
			unlockObject.gameObject.transform.localPosition = new Vector3(-261,tempVect.y,tempVect.z);

			var tempRect = unlockObject.GetComponent<RectTransform>();
			Vector2 tempRectSize = tempRect.sizeDelta;
			tempRect.sizeDelta = new Vector2(263,tempRectSize.y);
		}

		// Without a temporary unlock the text shows the level this game needs; with one it shows
		// the server's temporaryUnlockLevel.
		txtUnlockLevel.text = !tempUnlock ? string.Format(MultiUtils.GetString("str_Youneedtorea"), unlockLevel) : string.Format(MultiUtils.GetString("str_Youcanplayth"), (MonoSingleton<ServerConfig>.GetInstance().GetServerData().global.temporaryUnlockLevel));
		txtBtnVideo.transform.GetOrAddComponent<MultiText>().SetKey(!tempUnlock ? "str_Trial" : "str_Continue");
		txtUnlockCoin.text = coin.ToString();
		txtGameName.text = GameConfig.GetLocalDisplayName(LevelManager.gameType);
		statuImage.SetSprite(LocalGlobalSetting.UIGameInfo.TryGet(LevelManager.gameType).IcoName);
	}

	private void InitTempUnlockButtons()
	{
		if (GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString()))
		{
			btnEnter.SetActive(true);
			btnVideo.SetActive(false);
		}
		else
		{
			btnEnter.SetActive(false);
			btnVideo.SetActive(true);
		}
	}

	/// <summary>
	/// Games that are already unlocked just close the popup. Otherwise the server coin price is
	/// compared with the balance: with a price of 500, a balance of 500 drops to 0 and the game
	/// unlocks as a purchase, while a balance of 499 opens the shop and leaves the popup open.
	/// </summary>
	public void OnBtnUnlockGameClicked()
	{
		string gameType = LevelManager.gameType.ToString();
		PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
			{"state",isPreviewedUnlock()? "privewed" : "unlock"},
			{"click","unlock"},
			{"game",LevelManager.gameType.ToString()},
			{"from",getFrom()},
		});
		if (GameData.GetGameUnLockData().IsUnlock(gameType))
		{
			UIPopSelf();
			return;
		}

		int coin = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameCoin(gameType);

		if (GameData.GetPlayerData().Coin >= coin)
		{
			GameData.GetPlayerData().AddCoin(-coin, enCoinChangeType.unlock, true);
			GameData.GetGameUnLockData().DoUnlockGame(gameType, enUnlockGameType.buy, true);
			UIPopSelf();
		} else
		{
			Singleton<ContextManager>.Instance.Push(new ShopContext(IAPFrom.other));
		}
	}

	/// <summary>
	/// A ready video plays at once. Otherwise, when offline, it shows a toast and returns before
	/// any analytics are logged; when online, it opens the loading overlay with
	/// OnVideoLoadingClosed as its close callback and starts polling.
	/// </summary>
	public void OnBtnWatchVideoClicked()
	{
		var hasVideo = AdsManager.Instance.isRewardVideoReady();;
		if (hasVideo)
		{
			AdsManager.Instance.showRewardVideo(STR_VIDEOFROM);
		}
		else
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Toast.showToast(MultiUtils.GetString("str_Nonetworkcon"));
				return;
			}

			Singleton<ContextManager>.Instance.Push(new VideoLoadingContext(OnVideoLoadingClosed));
			// Started by name so OnVideoLoadingClosed can cancel it with the same string.
			StartCoroutine("checkVideoReady");
		}
		PbAnalytics.LogAppEvent(enFirebase.video_click,new Dictionary<string, object>
		{
			{"State",!hasVideo ? "not_ready" : "ready"},        //展示状态
			{"From",VideoClickFrom.preview.ToString()},       //点击位置
			{"Game",LevelManager.gameType.ToString()},              //当前游戏类型
		});
		PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock,new Dictionary<string, object>{
			{"state",isPreviewedUnlock()? "privewed" : "unlock"},
			{"click","video"},
			{"game",LevelManager.gameType.ToString()},
			{"from",getFrom()},
		});
	}

	/// <summary>
	/// Checks readiness once a second for up to LOADING_TIMEOUT polls; with 10 and an ad ready at
	/// the fourth check, it breaks after three waits. A final check decides: the overlay is popped
	/// either way, then the video plays or a load-failure toast shows.
	/// </summary>
	IEnumerator checkVideoReady()
	{
		for (int count = VideoLoadingView.LOADING_TIMEOUT; count > 0; count--)
		{
			var hasVideo = AdsManager.Instance.isRewardVideoReady();
			if (hasVideo)
				break;
			yield return new WaitForSeconds(1);
		}
		var videoReady = AdsManager.Instance.isRewardVideoReady();
		if (videoReady)
		{
			Singleton<ContextManager>.Instance.Pop(UIType.VideoLoadingView, true);
			AdsManager.Instance.showRewardVideo(STR_VIDEOFROM);
		}
		else
		{
			Singleton<ContextManager>.Instance.Pop(UIType.VideoLoadingView, true);
			Toast.showToast(MultiUtils.GetString("str_Loadingfaile"));
		}
	}

	void OnVideoLoadingClosed()
	{
		StopCoroutine("checkVideoReady");
	}

	public void OnBtnEnterClicked()
	{
		// Logging runs after routing, so the logged state reflects the unlock data as nextToAction
		// left it.
		nextToAction();
		PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
			{"state",isPreviewedUnlock()? "privewed" : "unlock"},
			{"click","enter"},
			{"game",LevelManager.gameType.ToString()},
			{"from",getFrom()},
		});
	}

	/// <summary>
	/// True for a temporary-unlock popup shown in the game scene; closing it then clears the stack
	/// and loads home after 0.45 seconds instead of popping only this view.
	/// </summary>
	private bool isGmaeSceneAndPreviewedUnlcok()
	{
		return ((UnLockGameContext)context).IsTempUnlock && PelvavikSceneManager.IsGame();
	}

	/// <summary>
	/// Counts as previewed when the context asks for the temporary layout or a temporary unlock
	/// record already exists for this game.
	/// </summary>
	private bool isPreviewedUnlock()
	{
		return ((UnLockGameContext)context).IsTempUnlock || GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());
	}

	private string getFrom()
	{
		return PelvavikSceneManager.IsGame()?"gameplay":"home";
	}

	public void OnBtnCloseClicked()
	{
		PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
			{"state",isPreviewedUnlock()? "privewed" : "unlock"},
			{"click","close"},
			{"game",LevelManager.gameType.ToString()},
			{"from",getFrom()},
		});

		if(isGmaeSceneAndPreviewedUnlcok()){
			Singleton<ContextManager>.Instance.PopAll();
			PelvavikSceneManager.DelayLoadToHome(0.45f);
		}else{
			UIPopSelf(UIType.UnLockGameView);
		}
	}

	void OnRewardVideoClose(string from)
	{
		// Acts only when the completion flag is set and the close came from this popup's video;
		// the daily video task is updated after routing.
		if(isWatchVideo && from == STR_VIDEOFROM)
		{
			nextToAction();
			TaskDataDailyVideo.update();
		}
		else
		{
			LogUtil.LogError($"UnLockGameView.OnRewardVideoClose:{isWatchVideo}-{from}");
		}
	}

	/// <summary>
	/// Grants a trial unlock unless the game is already permanently unlocked, then routes: in the
	/// game scene it just closes; from home, a game with completed levels clears the stack and
	/// pushes section select 0.45 seconds later, while a game with none starts its newbie level.
	/// </summary>
	private void nextToAction()
	{
		var gameType = LevelManager.gameType.ToString();
		if (!GameData.GetGameUnLockData().IsUnlock(gameType))
		{
			GameData.GetTempGameUnlockData().DoUnlockGame(gameType, enUnlockGameType.trial, true);
		}

		if (PelvavikSceneManager.IsGame())
		{
			UIPopSelf();
			return;
		}

		if (GameData.GetAllCompletedLevelsCount(LevelManager.gameType) > 0)
		{
			Singleton<ContextManager>.Instance.PopAll();
			Timer.Register(0.45f, () =>
			{
				Singleton<ContextManager>.Instance.Push(new SectionSelectContext());
			});
		}
		else
		{
			LevelManager.playNewbieLevel(LevelManager.gameType);
		}
	}

	void OnRewardVideoComplete(string from)
	{
		LogUtil.LogError($"UnLockGameView.OnRewardVideoComplete:{from}");
		if (from == STR_VIDEOFROM)
		{
			isWatchVideo = true;
		}
	}
}
