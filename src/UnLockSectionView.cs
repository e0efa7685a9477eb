/*
 * Popup for a locked section of the current game, offering a coin purchase or a reward-video
 * trial. InitUI loads the section named by the static UnLockSectionContext.SectinID and lays out
 * the panel. The reward-video callbacks, subscribed between OnEnter and OnExit, run nextToAction
 * once a video from this source completes and closes. nextToAction records a temporary section
 * unlock and opens the section's level select, while the coin path unlocks the section
 * permanently.
 */
using System.Collections;
using System.Collections.Generic;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class UnLockSectionView : AnimateView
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

	private bool isWatchVideo = false;
    /// <summary>
    /// Source tag for this popup's videos; both ad callbacks compare against it, so videos from
    /// other screens are ignored.
    /// </summary>
    private static readonly string STR_VIDEOFROM = VideoClickFrom.trial_section.ToString();
    /// <summary>
    /// Loaded in InitUI and read by the purchase, video and routing code, so they all act on the
    /// section chosen at entry.
    /// </summary>
    private ResponseSection CurSection;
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
        // Reads the static id, so the popup shows whichever UnLockSectionContext was built last.
        CurSection = GameConfig.GetSection(LevelManager.gameType, UnLockSectionContext.SectinID); ;
        int unlockLevel = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameLevel(gameType);
        int coin = CurSection.UnlockCoins;

        // Sets btnEnter and btnVideo from the game's temporary unlock record; both branches below
        // set btnVideo again, so only the btnEnter choice survives, and the temporary layout hides
        // both buttons.
        InitTempUnlockButtons();
        var tempUnlock = ((UnLockSectionContext)context).IsTempUnlock;
        // The temporary layout centres the panel at x 0 with width 363; otherwise the panel sits
        // at x -261 with width 263, leaving room for the buttons.
        if (tempUnlock)
        {
            btnEnter.SetActive(false);
            btnVideo.SetActive(false);
            var tempVect = unlockObject.gameObject.transform.localPosition;
            unlockObject.gameObject.transform.localPosition = new Vector3(0, tempVect.y, tempVect.z);

            var tempRect = unlockObject.GetComponent<RectTransform>();
            Vector2 tempRectSize = tempRect.sizeDelta;
            tempRect.sizeDelta = new Vector2(363, tempRectSize.y);
        }
        else
        {
            btnVideo.SetActive(true);
            var tempVect = unlockObject.gameObject.transform.localPosition;
            unlockObject.gameObject.transform.localPosition = new Vector3(-261, tempVect.y, tempVect.z);

            var tempRect = unlockObject.GetComponent<RectTransform>();
            Vector2 tempRectSize = tempRect.sizeDelta;
            tempRect.sizeDelta = new Vector2(263, tempRectSize.y);
        }

        // The non-temporary text is formatted with the section's coin cost, the same value shown
        // in txtUnlockCoin.
        txtUnlockLevel.text = !tempUnlock ? string.Format(MultiUtils.GetString("str_Completethep"), CurSection.UnlockCoins) : string.Format(MultiUtils.GetString("str_Youcanplayth1"), (MonoSingleton<ServerConfig>.GetInstance().GetServerData().global.temporaryUnlockLevel));
        txtBtnVideo.transform.GetOrAddComponent<MultiText>().SetKey(!tempUnlock ? "str_Trial" : "str_Continue");
        txtUnlockCoin.text = coin.ToString();
        txtGameName.text = CurSection.Name;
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
    /// Closes at once if the section is no longer locked. With a cost of 300 and a balance of 350,
    /// the balance drops to 50, the section unlocks, its temporary record is removed and
    /// Data_UnLockSection is broadcast before the popup closes; with a balance of 299 the shop
    /// opens instead.
    /// </summary>
    public void OnBtnUnlockSectionClicked()
    {
        string gameType = LevelManager.gameType.ToString();
        PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
            {"state",isPreviewedUnlock()? "privewed" : "unlock"},
            {"click","unlock"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()},
        });
        if (MonoSingleton<GameLockData>.Instance.IsLock(LevelManager.gameType, CurSection.Id) == false)
        {
            UIPopSelf();
            return;
        }

        if (GameData.GetPlayerData().Coin >= CurSection.UnlockCoins)
        {
            GameData.GetPlayerData().AddCoin(-CurSection.UnlockCoins, enCoinChangeType.unlock_section, true);
            MonoSingleton<GameLockData>.Instance.UnlockSection(LevelManager.gameType, CurSection.Id);
            // The key is the section id turned into a string, the same key nextToAction uses for
            // its temporary record.
            GameData.GetTempSectionUnlockData().RemoveUnlockGame(CurSection.Id + string.Empty);
            Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.Data_UnLockSection);
            UIPopSelf();
            PbAnalytics.LogAppEvent(enFirebase.SECTION_UNLOCK,new Dictionary<string, object>()
            {
                {"from", LevelManager.gameType.ToString()},
                {"section", CurSection.GetEnName()},
                {"method", "buy"},
            });
        }
        else
        {
            Singleton<ContextManager>.Instance.Push(new ShopContext(IAPFrom.other));
        }
    }

    /// <summary>
    /// Plays a ready video at once. Otherwise it shows a toast and returns when offline, or opens
    /// the loading overlay and polls. The analytics event also names the section.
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
            // Started by name so OnVideoLoadingClosed can stop it with the same string when the
            // overlay is dismissed.
            StartCoroutine("checkVideoReady");
        }
        PbAnalytics.LogAppEvent(enFirebase.video_click, new Dictionary<string, object>
        {
            { "State", !hasVideo ? "not_ready" : "ready" },
            { "From", VideoClickFrom.trial_section.ToString() },
            { "Game", LevelManager.gameType.ToString() },
            { "Section", CurSection.GetEnName() },
        });
    }

    /// <summary>
    /// Polls once a second for up to LOADING_TIMEOUT checks, then checks once more: the overlay is
    /// popped either way, and then the video plays or a failure toast shows.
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
        // Logs after routing, so the state reflects the data as nextToAction left it.
        nextToAction();
        PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
            {"state",isPreviewedUnlock()? "privewed" : "unlock"},
            {"click","enter"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()},
        });
    }

    private bool isGmaeSceneAndPreviewedUnlcok()
    {
        return ((UnLockSectionContext)context).IsTempUnlock && PelvavikSceneManager.IsGame();
    }

    private bool isPreviewedUnlock()
    {
        // Tests the game-level temporary unlock record, not a section record.
        return ((UnLockSectionContext)context).IsTempUnlock || GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());
    }

    private string getFrom()
    {
        return PelvavikSceneManager.IsGame() ? "gameplay" : "home";
    }

    public void OnBtnCloseClicked()
	{
		PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
			{"state",isPreviewedUnlock()? "privewed" : "unlock"},
			{"click","close"},
			{"game",LevelManager.gameType.ToString()},
			{"from",getFrom()},
		});

		// A temporary-unlock popup in the game scene clears the whole stack and loads home after
		// 0.45 seconds; in any other case only this view is popped.
		if(isGmaeSceneAndPreviewedUnlcok()){
			Singleton<ContextManager>.Instance.PopAll();
			PelvavikSceneManager.DelayLoadToHome(0.45f);
		}else{
            UIPopSelf(UIType.UnLockSectionView);
        }
	}

	void OnRewardVideoClose(string from)
	{
		// Needs both a completion from this source and its close; a close without a prior
		// completion leaves isWatchVideo false and grants nothing.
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
	/// Only sections with NeedUnlock get a temporary record, keyed by the id string. The section
	/// becomes LevelManager.currentSection, section select is popped and level select pushed before
	/// this popup closes, and the unlock is logged as a trial.
	/// </summary>
	private void nextToAction()
	{
		if (CurSection.NeedUnlock)
		{
			GameData.GetTempSectionUnlockData().DoUnlockGame(CurSection.Id + string.Empty, enUnlockGameType.buy);
		}
		LevelManager.currentSection = CurSection.Id;
		Singleton<ContextManager>.Instance.Pop(UIType.SectionSelectView);
		Singleton<ContextManager>.Instance.Push(new LevelSelectContext());
		UIPopSelf();
        PbAnalytics.LogAppEvent(enFirebase.SECTION_UNLOCK, new Dictionary<string, object>()
        {
            { "from", LevelManager.gameType.ToString() },
            { "section", CurSection.GetEnName() },
            { "method", "trial" },
        });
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
