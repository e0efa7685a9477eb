/*
 * Runs the result screen after a level. On enter it subscribes to reward-video events, rolls
 * whether the interstitial fires on a delay or only after a click, and starts a coroutine that
 * drains queued experience changes into slider and level-badge animations. A level-up that pays
 * coins opens a reward panel. From there, No Thanks flies the coins to the gold counter, and a
 * watched video multiplies them first. Every exit path funnels into goToNext, which the goNext
 * flag lets run once per entry, and leads either to the next level or home to section select.
 */
using DG.Tweening;
using Pelvavik;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSettleMentView : AnimateView
{
    /// <summary>
    /// Delay used when the interstitial is scheduled as the buttons appear, without waiting for a
    /// click.
    /// </summary>
    private static float AD_DELAY = 0.3f;
    /// <summary>
    /// Has no initializer, so it is zero and the after-click interstitial is invoked with no added
    /// delay.
    /// </summary>
    private static float AD_DELAY_DEFAULT;
    /// <summary>
    /// Fallback probability, used when the server's insertDelayProbability lies outside 0..1.
    /// </summary>
    private static float AD_DELAY_CHANCE = 0.1f;

    private LevelSettlementContext mContext;
    [SerializeField]
    private GameObject contObj;
    [SerializeField]
    private GameObject buttonAdd;

    [SerializeField]
    private Image imgMask;
    [SerializeField]
    private Slider sliderExp;
    [SerializeField]
    private Text txtPlayerLevel;
    [SerializeField]
    private GameObject contAd;
    [SerializeField]
    private GameObject contSectionCom;
    [SerializeField]
    private Animator animatorSectionCom;
    [SerializeField]
    private ParticleSystem particleSystem;
    public GameObject nativeAds;

    [SerializeField]
    private Image light;
    [SerializeField]
    private Image levelBg;
    [SerializeField]
    private Text textGold;
    [SerializeField]
    private GameObject goldPanel;
    [SerializeField]
    private GameObject glodEndPoint;
    [SerializeField]
    private GameObject glodSecondPoint;


    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Button shareBtn;
    [SerializeField]
    private Button nextBtn;
    [SerializeField]
    private GoldInfoUI goldInfoUI;
    [SerializeField]
    private Text goldText;
    [SerializeField]
    private Animator rewardPanelAnimator;
    [SerializeField]
    private Transform goldJumpTransfrom;

    //video buttons
    [SerializeField]
    private GameObject btnWatchVideo;
    [SerializeField]
    private GameObject btnOk;
    [SerializeField]
    private GameObject btnNoThanks;
    [SerializeField]
    private Text rewardBtnTxt;
    private Button btnNoThanksComp;
    private Button btnOkComp;
    private Button btnWatchVideoComp;

    private float btnDuration = 0.25f;
    /// <summary>
    /// initShowAdLogic rerolls this on every enter. True means the interstitial waits for goToNext;
    /// false means showAdDelay schedules it while the buttons are shown.
    /// </summary>
    private bool showAdAfterClick = true;//show ad after button clicked by default

    /// <summary>
    /// Set by the end callback of DoSliderLevelAndExp. When true, OnExit skips dismissAds,
    /// showAdAfterClicked skips the interstitial and Next logs an analytics event.
    /// </summary>
    public bool levelUp = false;

    /// <summary>
    /// Passed to showRewardVideo and compared with the from argument of the AdsManager callbacks,
    /// so videos started for other purposes are ignored here.
    /// </summary>
    private string videoFrom = VideoClickFrom.levelup_double.ToString();

    void SetButtonAddActive(bool active)
    {
        buttonAdd.SetActive(active);
    }

    /// <summary>
    /// Despite its name this never toggles contObj; it only plays the OnResume or OnPause
    /// animation. Close and Add use it to swap the content and the add button.
    /// </summary>
    void SetContObjActive(bool active)
    {
        if (active)
        {
            PlayAnimation("OnResume");
        }
        else
        {
            PlayAnimation("OnPause");
        }
    }

    /// <summary>
    /// Caches the Button components that reset and the reward handlers toggle. The video button
    /// sits on a child named btnVideo, so renaming that child makes Find return null and
    /// GetComponent throw.
    /// </summary>
    protected override void OnAwake()
    {
        btnNoThanksComp = btnNoThanks.GetComponent<Button>();
        btnOkComp = btnOk.GetComponent<Button>();
        btnWatchVideoComp = btnWatchVideo.transform.Find("btnVideo").GetComponent<Button>();
    }

    /// <summary>
    /// The handlers added here are removed in OnExit; otherwise the AdsManager singleton would keep
    /// calling into this view after it is destroyed. initShowAdLogic must run before InitUi,
    /// because InitUi may call showAdDelay, which reads showAdAfterClick.
    /// </summary>
    public override void OnEnter(BaseContext context)
    {
        AdsManager.Instance.onRewardVideoComplete += OnVideoCompleted;
        AdsManager.Instance.onRewardVideoClose += OnVideoCloseed;
        levelUp = false;
        // The as cast yields null for any other context type, and InitUi dereferences mContext
        // without a check.
        mContext = context as LevelSettlementContext;
        SetActive(true);
        base.OnEnter(context);
        SetButtonAddActive(false);
        initShowAdLogic();
        StartCoroutine(InitUi());
    }

    public override void OnExit(BaseContext context)
    {
        AdsManager.Instance.onRewardVideoComplete -= OnVideoCompleted;
        AdsManager.Instance.onRewardVideoClose -= OnVideoCloseed;
        base.OnExit(context);
        // InitUi calls NeiTuiController.showAds when a level threshold is reached; dismissAds runs
        // here only when no level-up was recorded.
        if (!levelUp)
        {
            NeiTuiController.instance.dismissAds();
        }
    }

    public override void OnResume(BaseContext context)
    {
    }

    public override void OnPause(BaseContext context)
    {
    }

    /// <summary>
    /// Works in two passes. It first peeks at the queue head without removing it, to fill the
    /// labels and decide whether the gold bar fades in and the buttons hide. After 0.15 s it
    /// dequeues and animates every item. Example: level 4, max 10, level 5 needs 100 exp,
    /// AfterValue 120 and GetLevelUpCoin(5) is 20, so the gold bar fades in and the buttons are
    /// hidden.
    /// </summary>
    private IEnumerator InitUi()
    {
        reset();
        bool gold = false;
        // An empty queue means nothing to animate. The buttons show at once at full scale, and
        // showAdDelay runs here because DoButtonsAnim will never be reached.
        if (UIQueueTempData.PlayerExpQueue.Count > 0)
        {
            PlayerExpValueChangee playerExpValue = UIQueueTempData.PlayerExpQueue.Peek();
            txtPlayerLevel.text = playerExpValue.CurrentLevel.ToString();
            textGold.text = "" + playerExpValue.OldCoin;
            int nexLevel = playerExpValue.CurrentLevel + 1;
            int max = GameData.GetPlayerData().GetMaxLevel();
            if (nexLevel < max)
            {
                int needExp = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(nexLevel);
                if (playerExpValue.AfterValue >= needExp)
                {
                    int goldCount = ServerConfig.GetInstance().ServerData.userLevel.GetLevelUpCoin(nexLevel);
                    if (goldCount > 0)
                    {
                        gold = true;
                        DoGoldBarAnim();
                    }
                }
            }

            // These buttons return through DoButtonsAnim when an item finishes without a level-up.
            closeBtn.gameObject.SetActive(false);
            shareBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
        }
        else
        {
            closeBtn.gameObject.SetActive(true);
            shareBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
            closeBtn.transform.localScale = Vector3.one;
            shareBtn.transform.localScale = Vector3.one;
            nextBtn.transform.localScale = Vector3.one;
            showAdDelay();
        }

        // The section-complete banner shows only when this completion is new and the level is the
        // last one in its section.
        bool newLevelUnlockSection = mContext.CompletedNewLevel && GameConfig.IsLastLevelInSection(LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel);
        if (newLevelUnlockSection)
        {
            contAd.SetActive(false);
            contSectionCom.SetActive(true);
            nativeAds.SetActive(false);
            animatorSectionCom.Play("star");
        }
        else
        {
            contAd.SetActive(true);
            nativeAds.SetActive(false);
            contSectionCom.SetActive(false);
        }
        
        yield return new WaitForSeconds(0.15f);
        // The loop never yields, so every queued item starts its own DoSliderLevelAndExp call at
        // once. coinCount and levelResult are declared per iteration, so each item's two callbacks
        // share their own pair.
        while (UIQueueTempData.PlayerExpQueue.Count > 0)
        {
            PlayerExpValueChangee item = UIQueueTempData.PlayerExpQueue.Dequeue();
            int llevel = item.CurrentLevel;
            if (true)
            {
                float beforeValue = (float)item.BeforeValue;
                float afterValue = (float)item.AfterValue;
                int coinCount = 0;
                int levelResult = 0;
                int next = llevel + 1;
                int max = GameData.GetPlayerData().GetMaxLevel();
                if (next < max)
                {
                    int needExp = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(next);
                    // Repeats the peek pass's threshold test for each item; here a crossing calls
                    // showAds and hides contAd.
                    if (beforeValue >= 0 && afterValue >= needExp)
                    {
                        NeiTuiController.instance.showAds();
                        contAd.SetActive(false);
                    }
                }

                // The first callback gets a level and a coin amount: it updates the label, adds
                // the coins to coinCount, bounces the badge and records the level. The second gets
                // the level-up flag and either opens the reward panel or brings back the buttons.
                UIExtension.DoSliderLevelAndExp(this, sliderExp, txtPlayerLevel, beforeValue, afterValue, llevel, (l, coin) =>
                {
                    this.txtPlayerLevel.text = l.ToString();
                    coinCount += coin;
                    DoLevelUpdateAnim();
                    levelResult = l;
                }, levelUp =>
                {
                    this.levelUp = levelUp;
                    if (levelUp)
                    {
                        if (coinCount > 0)
                        {
                            goldText.text = "" + coinCount;
                            // Below the server's levelUpVideo level only OK is offered. Example:
                            // with levelUpVideo 5, reaching level 4 shows OK alone, while reaching
                            // 5 shows the video button with the multiplier text and No Thanks.
                            if(levelResult < ServerConfig.GetInstance().ServerData.adsettings.levelUpVideo)
                            {
                                btnOk.SetActive(true);
                                btnWatchVideo.SetActive(false);
                                btnNoThanks.SetActive(false);
                            }
                            else
                            {
                                btnOk.SetActive(false);
                                btnWatchVideo.SetActive(true);
                                rewardBtnTxt.gameObject.GetOrAddComponent<MultiText>().SetFixedText("str_Reward", MultiUtils.GetString("str_Reward") + " X " + ServerConfig.GetInstance().ServerData.global.levelUpReward);
                                btnNoThanks.SetActive(true);
                            }
                            rewardPanelAnimator.Play("levelupReward", 0);
                            rewardPanelAnimator.Play("xuanguangdelay", 1);
                            rewardPanelAnimator.Play("xuanguangdelay", 2);
                            rewardPanelAnimator.Play("xuanguangdelay", 3);
                            // Both payout paths treat the player's Coin minus addedCoin as the
                            // balance before this reward.
                            mContext.addedCoin = coinCount;
                        }
                        else
                        {
                            DoButtonsAnim();
                        }
                        HonorManager.getUserExceed();
                    }
                    else
                    {
                        DoButtonsAnim();
                    }
                                   });
            }
        }

        // Snaps the label and slider to the saved player level and experience; the slider maximum
        // is the experience needed for the next level.
        if (UIQueueTempData.PlayerExpQueue.Count <= 0)
        {
            int needExp = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(GameData.GetPlayerData().Level + 1);
            txtPlayerLevel.text = GameData.GetPlayerData().Level.ToString();
            sliderExp.maxValue = needExp;
            sliderExp.value = GameData.GetPlayerData().Exp;
        }
    }

    /// <summary>
    /// Only one of showAdDelay and showAdAfterClicked ever schedules the interstitial, chosen by
    /// showAdAfterClick.
    /// </summary>
    private void showAdDelay()
    {
        if (!showAdAfterClick)
        {
            Invoke("showInterAd", AD_DELAY);
        }
    }

    private void showAdAfterClicked()
    {
        // The after-click interstitial is also skipped when levelUp is set.
        if (showAdAfterClick && !levelUp)
        {
            Invoke("showInterAd", AD_DELAY_DEFAULT);
        }
    }

    /// <summary>
    /// Turns the server probability into the chance of the delayed ad. Values outside 0..1 become
    /// 0.1; exactly 0 always waits for a click, and exactly 1 always uses the delay. Example with
    /// 0.3: a roll of 0.25 gives the delayed ad, and a roll of 0.8 waits for the click.
    /// </summary>
    private void initShowAdLogic()
    {
        float probability = ServerConfig.Instance.ServerData.adsettings.insertDelayProbability;
        if (probability < 0 || probability > 1)
        {
            probability = AD_DELAY_CHANCE;
        }

        if (probability == 0)
        {
            showAdAfterClick = true;
        }
        else if (probability == 1)
        {
            showAdAfterClick = false;
        }
        else
        {
            float v = UnityEngine.Random.Range(0f, 1f);
            if (v > probability)
            {
                showAdAfterClick = true;
            }
            else
            {
                showAdAfterClick = false;
            }
        }
    }

    /// <summary>
    /// OnStart activates the three buttons and zeroes their scale before the tweens run. All three
    /// tweens are inserted at time 0, so they grow from zero to one together over btnDuration.
    /// </summary>
    private void DoButtonsAnim()
    {
        showAdDelay();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(closeBtn.transform.DOScale(Vector3.one, btnDuration));
        sequence.Insert(0f, shareBtn.transform.DOScale(Vector3.one, btnDuration));
        sequence.Insert(0f, nextBtn.transform.DOScale(Vector3.one, btnDuration));
        sequence.OnStart(() =>
        {
            closeBtn.gameObject.SetActive(true);
            shareBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
            closeBtn.transform.localScale = Vector3.zero;
            shareBtn.transform.localScale = Vector3.zero;
            nextBtn.transform.localScale = Vector3.zero;
        });
    }

    /// <summary>
    /// Stops goToNext from running twice when Next, the fly-animation ends and the video callbacks
    /// race; reset clears it on every enter.
    /// </summary>
    private bool goNext = false;

    /// <summary>
    /// Re-enables the reward buttons, which the payout handlers disable, so a new entry starts
    /// clickable.
    /// </summary>
    private void reset()
    {
        goldPanel.SetActive(false);

        light.GetComponent<Transform>().localPosition = new Vector3(-185, 0, 0);

        btnNoThanksComp.interactable = true;
        btnOkComp.interactable = true;
        btnWatchVideoComp.interactable = true;
        goNext = false;
    }

    /// <summary>
    /// Starts the gold panel and its text fully transparent, then fades both to opaque over one
    /// second.
    /// </summary>
    private void DoGoldBarAnim()
    {
        goldPanel.SetActive(true);

        goldPanel.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        textGold.color = new Color(1, 1, 1, 0);

        goldPanel.GetComponent<Image>().DOFade(1, 1);
        textGold.DOFade(1, 1);
    }

    /// <summary>
    /// The badge timeline uses 0.04 s units. The background scales to 1.6 by 0.16 s, holds until
    /// 0.28 s, is back at 1 by 0.48 s and then idles to 1.0 s. It tilts to -8 degrees and
    /// straightens by 0.36 s. The level text grows from 0 to 1.4 by 0.24 s, dips to 0.8 at 0.52 s
    /// and settles at 1 at 0.64 s.
    /// </summary>
    private void DoLevelUpdateAnim()
    {
        float delayTimer = 0.04f;
        Sequence levelbgSequence = DOTween.Sequence();
        Transform levelBgTransform = levelBg.GetComponent<Transform>();
        levelbgSequence.Append(levelBgTransform.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 4 * delayTimer));
        levelbgSequence.AppendInterval(3 * delayTimer);
        levelbgSequence.Append(levelBgTransform.DOScale(Vector3.one, 5 * delayTimer));
        levelbgSequence.AppendInterval(13 * delayTimer);

        levelbgSequence.Insert(0 * delayTimer, levelBgTransform.DORotate(new Vector3(0, 0, -8f), 4 * delayTimer));
        levelbgSequence.Insert(4 * delayTimer, levelBgTransform.DORotate(new Vector3(0, 0, 0), 5 * delayTimer));

        Transform levelTransform = txtPlayerLevel.GetComponent<Transform>();
        levelTransform.localScale = Vector3.zero;
        levelbgSequence.Insert(0 * delayTimer, levelTransform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 6 * delayTimer));
        levelbgSequence.Insert(10* delayTimer, levelTransform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 3 * delayTimer));
        levelbgSequence.Insert(13 * delayTimer, levelTransform.DOScale(new Vector3(1, 1, 1), 3 * delayTimer));
    }

    private void OnEnable()
    {
        // The particles start after 0.25 s on a timer tied to this view, and the win sound plays
        // after 0.3 s through Invoke. The Unity null check skips a destroyed particle system.
        Timer.Register(0.25f, () =>
        {
            if (particleSystem)
            {
                particleSystem.Play(true);
            }
        }, null, false, false, this);
        Invoke("playWinSound", 0.3f);
    }

    private void playWinSound() {
        AudioManager.PlayOneShot(eAudioId.win);
    }

	/// <summary>
	/// The view destroys its own GameObject once the exit animation has finished.
	/// </summary>
	protected override void OnExitAnimateEnd(BaseContext context)
	{
		base.OnExitAnimateEnd(context);
		Destroy(gameObject);
	}

    public void OnBtnCloseClicked()
    {
        SetContObjActive(false);
        SetButtonAddActive(true);
    }

    public void OnBtnNextClicked()
    {
        // The check comes before logging, so repeated taps send no duplicate analytics.
        if (goNext)
        {
            return;
        }
        if (levelUp)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("click", "Next");
            PbAnalytics.LogAppEvent(enFirebase.gameplay_lvup_popup, data);
        }
        goToNext();
    }

    /// <summary>
    /// Sets goNext first so later callers return early. DelayNext then runs through a zero-delay
    /// timer rather than directly, and the after-click interstitial is scheduled alongside it.
    /// </summary>
    private void goToNext()
    {
        if (goNext) {
            return;
        }
        goNext = true;
        Timer.Register(0, () =>
        {
            DelayNext();
        }, null, false, false, null);
        showAdAfterClicked();
    }

    /// <summary>
    /// Any level that is not last in its section goes straight to the next level. The last level
    /// goes to the next level when it was a replay outside the final section. Otherwise the screen
    /// goes home to section select, which opens on the current section when the completion is new
    /// and on -1 when it is not.
    /// </summary>
    private void DelayNext()
    {
        bool isNew = mContext != null && mContext.CompletedNewLevel ;
        if (GameConfig.IsLastLevelInSection(LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel))
        {
            if (!isNew && !GameConfig.IsLastSection(LevelManager.gameType, LevelManager.currentSection))
            {
                goToNextLevel();
            }
            else
            {
                ContextManager.Instance.Pop(UIType.LevelSettleMentView, true);
                PelvavikSceneManager.DelayLoadToHome(0.45f, false, () =>
                {
                    ContextManager.Instance.Push(new SectionSelectContext(isNew?LevelManager.currentSection:-1, false));
                });
            }
        }
        else
        {
            goToNextLevel();
        }
    }

    /// <summary>
    /// Pops this view before loading; playGame pushes the GameContext for the next level.
    /// </summary>
    private void goToNextLevel()
    {
        ContextManager.Instance.Pop(UIType.LevelSettleMentView, true);
        LevelManager.playNextLevel();
    }

    private void showInterAd()
    {
        if (needShowAd())
        {
            AdsManager.Instance.showInterstitial(InterstitialFrom.levelFinish);
        }
    }

    /// <summary>
    /// The interstitial is skipped when ads were bought off, when completed levels plus one is
    /// below interstitial_level_show, or for a guide level. Otherwise it shows when either the
    /// level-count interval or the time since the last interstitial has been reached.
    /// </summary>
    private bool needShowAd()
    {
        return !GameData.HasBoughtNoAd() &&
           GameData.GelAllCompletedLevels() + 1 >= RemoteConfig.Instance.interstitial_level_show &&
           (LevelManager.currentlevelCompleteCount >= RemoteConfig.Instance.interstitial_level_interval ||
        (Util.GetCurrentTime() - AdsManager.Instance.lastInterstitialShowTime >= RemoteConfig.Instance.interstitial_time_interval)) && !LevelManager.isGuideLevel();
    }
    public void OnBtnAddClicked()
    {
        SetButtonAddActive(false);
        SetContObjActive(true);
    }

    public void OnBtnShareClicked()
    {
        ShareManager.ShareLevelSettleMent(levelUp);
    }

    public void OnBtnCoinClicked()
    {
        ContextManager.Instance.Push(new ShopContext(IAPFrom.other));
    }

    /// <summary>
    /// canClickVideo blocks repeat taps, but it is cleared only once a video actually starts. If no
    /// video is ready, being offline gives a toast and stops; otherwise a loading screen opens and
    /// polling begins.
    /// </summary>
    public void OnBtnWatchVideoClicked()
    {
        if(!mContext.canClickVideo)
            return;
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("click", "More Reward");
            PbAnalytics.LogAppEvent(enFirebase.gameplay_lvup_popup, data);
        }

        bool isRewardVideoReady = AdsManager.Instance.isRewardVideoReady();
        if (isRewardVideoReady)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("From", VideoClickFrom.levelup_double.ToString());
            data.Add("State", "ready");
            PbAnalytics.LogAppEvent(enFirebase.video_click, data);

            mContext.canClickVideo = false;
            AdsManager.Instance.showRewardVideo(videoFrom);
        }
        else
        {
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("From", VideoClickFrom.levelup_double.ToString());
                data.Add("State", "not_ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, data);
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Toast.showToast(MultiUtils.GetString("str_Nonetworkcon"));
                return;
            }
            ContextManager.Instance.Push(new VideoLoadingContext(OnVideoLoadingClosed));
            StartCoroutine("checkVideoReady");
        }
    }
    /// <summary>
    /// Checks once a second up to LOADING_TIMEOUT times, then checks one last time. Example: a
    /// timeout of 5 waits at most about 5 s across 6 checks. Both outcomes close the loading view.
    /// </summary>
    private IEnumerator checkVideoReady()
    {
        for (int count = VideoLoadingView.LOADING_TIMEOUT; count > 0; --count)
        {
            bool hasVideo = AdsManager.Instance.isRewardVideoReady();
            if (hasVideo)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
        {
            bool videoReady = AdsManager.Instance.isRewardVideoReady();
            if (videoReady)
            {
                ContextManager.Instance.Pop(UIType.VideoLoadingView, true);
                AdsManager.Instance.showRewardVideo(videoFrom);
                mContext.canClickVideo = false;
            }
            else
            {
                ContextManager.Instance.Pop(UIType.VideoLoadingView, true);
                Toast.showToast(MultiUtils.GetString("str_Loadingfaile"));
            }
        }
    }

    /// <summary>
    /// Closing the loading view stops the polling and leaves the screen without a video.
    /// StopCoroutine by name works only because the coroutine was started with a string.
    /// </summary>
    private void OnVideoLoadingClosed()
    {
        StopCoroutine("checkVideoReady");
        goToNext();
    }

    /// <summary>
    /// OnVideoCompleted sets videoWatched; the payout happens only here on close. Example:
    /// addedCoin 20, levelUpReward 3 and Coin 100 make a reward of 60. The label counts 20 to 60,
    /// the gold counter 80 to 140, and AddCoin adds the extra 40. Closing without completion leaves
    /// with the base coins only.
    /// </summary>
    private void OnVideoCloseed(string from)
    {
        LogUtil.Log("levelSettleMentView: OnVideoCloseed " + from);
        if (videoFrom.Equals(from))
        {
            if(mContext.videoWatched)
            {
                btnNoThanksComp.interactable = false;
                btnOkComp.interactable = false;
                btnWatchVideoComp.interactable = false;
                TaskDataDailyVideo.update();
                int watchVideoReward =(int)(ServerConfig.Instance.ServerData.global.levelUpReward * mContext.addedCoin);
                DOTween.To(x =>
                {
                    goldText.text = string.Empty + ((int)x);
                }, mContext.addedCoin, watchVideoReward, 0.5f).OnComplete(() =>
                {
                    int oldCoin = GameData.GetPlayerData().Coin - mContext.addedCoin;
                    FlyPanelController.showFlyAnimInTargetPanel(contObj.transform, glodSecondPoint.transform.position , glodSecondPoint.transform.position, glodEndPoint.transform.position, watchVideoReward, (coinType, animTime) =>
                    {
                        if (coinType == FlyPanelController.CoinType.First)
                        {
                            if (textGold)
                            {
                                textGold.DoIntValueTween(oldCoin, oldCoin + watchVideoReward, animTime);
                            }
                            goldInfoUI.showCoinReachAnim(animTime);
                        }
                        if (coinType == FlyPanelController.CoinType.Last)
                        {
                            goToNext();
                        }
                    });
                    GameData.GetPlayerData().AddCoin(watchVideoReward - mContext.addedCoin, enCoinChangeType.levelup_double, false);
                });
            }
            else
            {
                goToNext();
            }
        }
    }
    /// <summary>
    /// Only records completion; the payout waits for the close event so it runs once the video is
    /// gone.
    /// </summary>
    private void OnVideoCompleted(string from)
    {
        LogUtil.Log("levelSettleMentView: OnVideoCompleted " + from);
        if (videoFrom.Equals(from))
        {
            mContext.videoWatched = true;
        }
    }

    /// <summary>
    /// Disables all reward buttons against double taps, flies addedCoin from the reward panel and
    /// counts the gold label from Coin minus addedCoin up to Coin. The last coin leads on to the
    /// next step.
    /// </summary>
    public void OnNoThanksClicked()
    {
        btnNoThanksComp.interactable = false;
        btnOkComp.interactable = false;
        btnWatchVideoComp.interactable = false;
        FlyPanelController.showFlyAnimInTargetPanel(contObj.transform, goldJumpTransfrom.position, glodSecondPoint.transform.position, glodEndPoint.transform.position, mContext.addedCoin, (coinType, animTime) =>
        {
            if (coinType == FlyPanelController.CoinType.First)
            {
                if (textGold)
                {
                    textGold.DoIntValueTween(GameData.GetPlayerData().Coin - mContext.addedCoin , GameData.GetPlayerData().Coin , animTime);
                }
                goldInfoUI.showCoinReachAnim(animTime);
            }
            if(coinType == FlyPanelController.CoinType.Last)
            {
                goToNext();
            }
        });
    }
}
