/*
 * Builds the home screen on enter: one list entry for each game info in the context, plus a
 * trailing coming-soon entry. It places the entries at computed Y positions, sizes the content,
 * scrolls toward the last played game and reveals the entries through a staggered animation over
 * mCaches. Coin, experience, language and unlock-new-game listeners are added on enter and removed
 * on exit, while the unlock-refresh listener lasts from Start to OnDestroy. A Timer registered
 * once refreshes the timed-reward countdown, the gift icon and its shake sequence. Clicks push
 * contexts onto ContextManager, often after an exit animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HomeView : AnimateView
{
    #region
    public VerticalLayoutGroup group;
    public GameObject gamePrefab;
    [SerializeField] private ScrollRect scrollRect;

    [SerializeField] private Slider sliderPlayerExp;

    [SerializeField] private Text txtLevel; //玩家等级
    [SerializeField] private Text txtCoin; //金币

    [SerializeField] private Text txtTimeReward;
    [SerializeField] private GameObject txtTimeObject;
    [SerializeField] private StatuImage statuImage;
    private List<ResponseGameInfo> gameInfos;

    private Timer timerReward;

    /// <summary>
    /// Entry i is placed at Y = firstPosition - height*i - paddingBottom*i, so with these defaults
    /// the third entry (i = 2) lands at -93 - 756 - 100 = -949.
    /// </summary>
    [SerializeField] private int firstPosition = -93;
    [SerializeField] private int height = 378;
    [SerializeField] private int paddingBottom = 50;
    [SerializeField] private GoldInfoUI goldInfoUI;

    /// <summary>
    /// Normalized scroll position computed in initUI. Start re-applies it, and PlayAnimation reads
    /// it to decide whether the upper half of the list is revealed instantly.
    /// </summary>
    public float v;
    #endregion

    #region Animator
    [SerializeField] private VerticalLayoutGroup verticalLayoutGroup;
    #endregion

    #region slide anim
    [SerializeField] private GameObject giftPanel;
    #endregion

    #region player info part

    [SerializeField] public PlayerInfoUI playerInfoUI;
    #endregion

    #region coinfly
    [SerializeField] private GameObject startPoint;
    [SerializeField] private GameObject endPoint;
    #endregion
    #region Slot Icon Message
    /// <summary>
    /// Stays INIT until timerRewardCall first runs, so OnResume logs the icon state only after the
    /// reward check has happened.
    /// </summary>
    SlotIconState slotIconState = SlotIconState.INIT;
    #endregion

    /// <summary>
    /// 上次新开启的游戏
    /// </summary>
    public LastPlayOnHome lastPlayOnHome;

    #region 上报统计无新内容炸斗地主等等游戏的项目 数据
    /// <summary>
    /// 统计界面进入事件
    /// </summary>
    private static bool isFireHome;
    private void fireLog()
    {
        // isFireHome is static, so the home-enter analytics event is sent at most once per run,
        // however often the view is entered or recreated.
        if (isFireHome)
        {
            return;
        }
        isFireHome = true;
        // The reported state is "UpdateSuccess" after a successful patch download; otherwise it is
        // whatever reason PatchManager recorded.
        string patchState = String.Empty;
        if (PatchManager.EnPatchState == enPatchState.DOWNLOADSUCCESS)
        {
            patchState = "UpdateSuccess";
        }
        else
        {
            patchState = PatchManager.PatchReason;
        }
        PbAnalytics.LogAppEvent(enFirebase.homepage_enter, new Dictionary<string, object> { { "State", patchState } });
        Umeng.Analytics.Event("homepage_enter");
    }
    #endregion
    #region Life Cycle

    DG.Tweening.Sequence mySequence;

    /// <summary>
    /// gameInfos must be taken from the HomeContext before initUI, which builds one entry per game
    /// info and reads gameInfos throughout.
    /// </summary>
    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        playerInfoUI.PlayEnter();
        HomeContext homeContext = (HomeContext)context;
        gameInfos = homeContext.gameInfos;
        initUI();
        InitEvent();
        initTimeRewardButton();
        // This listener is removed again in OnExit, so each enter/exit pair adds and removes it
        // once.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_UnLockNewGame, OnUnLockNewGame);
        HonorManager.getUserExceed();
        fireLog();
    }

    public override void OnResume(BaseContext context)
    {
        if (slotIconState != SlotIconState.INIT)
        {
            PbAnalytics.LogAppEvent(enFirebase.slotmachine_icon_show, new Dictionary<string, object> { { "State", slotIconState.ToString() } });
        }
        playerInfoUI.Refresh();
        initTimeRewardButton();
        // A dialog is shown again only when the context from GetPopPreContext uses a FULL camera
        // type; other resumes just refresh the player info and the reward button.
        BaseContext context2 = ContextManager.Instance.GetPopPreContext();
        if (context2 != null && context2.ViewType.canvansConfig.cameraType == CameraType.FULL)
        {
            DialogLogic.Instance.DisplayDialog();
        }
    }

    public override void OnPause(BaseContext context)
    {
    }

    public override void OnExit(BaseContext context)
    {
        // Mirrors OnEnter: the unlock listener and the InitEvent listeners are detached before the
        // caches are cleared and the view is hidden.
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_UnLockNewGame, OnUnLockNewGame);
        playerInfoUI.PlayExit();
        ClearCaches();
        UnInitEvent();
        SetActive(false);
    }

    protected override void OnEnterAnimateEnd(BaseContext context)
    {
        DialogLogic.Instance.DisplayDialog();
        // The promotion dialog is offered only when DialogLogic reports nothing further to show.
        if (!DialogLogic.Instance.IsNeedShow())
            PromotionDialogLogic.Instance.Show();
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }
    #endregion

    #region unity api
    private void Start()
    {
        // Re-applies the scroll position that initUI stored in v.
        scrollRect.verticalNormalizedPosition = v;
        // Unlike the listeners added in OnEnter, this one is tied to the object's lifetime and
        // removed in OnDestroy.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Refresh_UnLockGame, OnNewGameUnlock);
        initTimeRewardButton();
    }

    private void OnDestroy()
    {
        // Cancelling and clearing the timer stops timerRewardCall from being scheduled for a
        // destroyed view.
        if (timerReward != null)
        {
            timerReward.Cancel();
            timerReward = null;
        }
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Refresh_UnLockGame, OnNewGameUnlock);
    }
    #endregion

    #region init Function
    protected void InitEvent()
    {
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_PlayerCoin_Changed, OnCoinChanged);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_PlayerExp_Changed, OnExpChanged);

        // A language change rewrites each entry's game name through restGameName; the handler is
        // detached in UnInitEvent.
        MonoSingleton<LanguagesManager>.Instance.OnLanguageChangedEvent += Instance_OnLanguageChangedEvent;
    }

    private void Instance_OnLanguageChangedEvent(enLanguage arg1, enLanguage arg2)
    {
        restGameName();
    }

    protected void UnInitEvent()
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_PlayerCoin_Changed, OnCoinChanged);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_PlayerExp_Changed, OnExpChanged);
        MonoSingleton<LanguagesManager>.Instance.OnLanguageChangedEvent -= Instance_OnLanguageChangedEvent;
    }
    #endregion

    #region 方法
    /// <summary>
    /// item position record
    /// </summary>
    int gameItemPosition = 0;

    /// <summary>
    /// Games in this list count as existing titles. Any GameType outside it is new for IsNewGame
    /// and can show the new-game marker.
    /// </summary>
    private GameType[] oldGameList = new GameType[]
    {
        GameType.BLOCKS,GameType.ESCAPE,GameType.FILL ,GameType.FLOW ,GameType.NUMBERLINK,GameType.ONESTROKE,GameType.PLUMBER,GameType.TANGRAM,GameType.UNROLLBALL
    };

    private void initUI()
    {
        // Stays 0 when no entry matches the last played game, and the scroll formula then gives 1,
        // the top of the list.
        int lastPlayedGameIndex = 0;
        for (int i = 0; i < gameInfos.Count; i++)
        {
            ResponseGameInfo item = gameInfos[i];
            GameType type = item.EGameType;

            bool isUnLock = GameData.Instance.mGameUnlockData.IsUnlock(item.GameType);
            bool isTempUnlock = GameData.Instance.mTempUnlockData.IsUnlock(item.GameType);

            // Entries start inactive; PlayAnimation activates them one by one for the staggered
            // entrance.
            GameObject obj = GameObject.Instantiate(gamePrefab);
            obj.SetActive(false);
            obj.name = item.GameType;

            obj.transform.SetParent(group.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            obj.transform.Find("contUnlock/txtGameName").GetComponent<Text>().text = item.GetName();
            // item is declared inside the loop, so each listener captures its own game info rather
            // than the last one.
            obj.GetComponent<Button>().onClick.AddListener(() => onItemClick(item));

            bool isLastPlay = GameData.GetLastPlayGame() == type;
            if (isLastPlay)
            {
                lastPlayedGameIndex = i;
            }
            obj.transform.Find("contUnlock/imgLastPlay").gameObject.SetActive(isLastPlay);

            var imgIconTran = obj.transform.Find("contUnlock/contIcon/imgIcon").transform;
            imgIconTran.GetComponent<Image>().sprite = GlobalGameController.Instance.GetGameIcon(type);
            imgIconTran.GetComponent<Image>().SetNativeSize();

            //badge
            obj.transform.Find("contUnlock/cont/txtBadge").GetComponent<Text>().text =
                $"{GameData.GetAllCompletedSectionCount(type)}/{GameConfig.GetSectionsCount(item.EGameType)}";
            // level_progress
            obj.transform.Find("contUnlock/cont/txtLevelProgress").GetComponent<Text>().text =
                $"{GameData.GetAllCompletedLevelsCount(type)}/{GameConfig.GetLevelsCount(item.EGameType)}";

            bool isNewGame = IsNewGame(type);
            bool isNewGameUnShown = !GameData.IsNewGameShown(type);
            // The new-game marker appears only for games outside oldGameList that GameData has not
            // yet recorded as shown.
            obj.transform.Find("contUnlock/imgNewGame").gameObject.SetActive(isNewGame && isNewGameUnShown);
            // SetUnlock also sets the entry's background color; the color assigned right after
            // this call replaces it.
            SetUnlock(obj.transform, type, isUnLock, isTempUnlock);

            GameTypeVewData? uiGameTypeData = LocalGlobalSetting.UIGameInfo.TryGet(type);
            var img = obj.GetComponent<Image>();
            if (isUnLock || isTempUnlock)
            {
                // Unlocked or trial entries use Color1 when the game has no UI settings, and
                // otherwise a color chosen by list position i; locked entries are gray.
                img.color = uiGameTypeData == null ? UIColorDefine.Color1 : (Color)LocalGlobalSetting.GetGameItemColor(i);
            }
            else
            {
                img.color = Color.gray;
            }
            if (uiGameTypeData != null)
            {
                var showImg = obj.transform.Find("contUnlock/contIcon/imgShow").GetComponent<Image>();
                showImg.sprite = GlobalGameController.Instance.GetGameKtIcon(type);
            }
            // The fifth entry (i = 4) goes to -93 - 1512 - 200 = -1805 with the default sizes.
            obj.transform.SetAnchoredPosition3D_Y(firstPosition - height * i - i * paddingBottom);
            // mCaches keeps the same order as gameInfos, and restGameName relies on this when it
            // matches entries by index.
            mCaches.Add(obj);
        }

        // The trailing entry hides the unlock content and shows the coming-soon content. It sits
        // one slot after the last game and gets no click listener.
        GameObject obj2 = GameObject.Instantiate(gamePrefab);
        obj2.SetActive(false);
        obj2.name = "Coming soon";
        obj2.transform.SetParent(group.transform);
        obj2.transform.localScale = Vector3.one;
        obj2.transform.localPosition = Vector3.zero;

        obj2.transform.Find("contUnlock").gameObject.SetActive(false);
        obj2.transform.Find("contComming").gameObject.SetActive(true);

        obj2.transform.SetAnchoredPosition3D_Y(firstPosition - height * gameInfos.Count - gameInfos.Count * paddingBottom);
        mCaches.Add(obj2);
        lastPlayOnHome.InitLastPlay(gameInfos);
        // Content height covers every entry, the top offset and 160 extra units; with 5 games this
        // is 6*378 + 5*50 + 93 + 160 = 2771. This local v is separate from the field v.
        float v = (gameInfos.Count + 1) * height + gameInfos.Count * paddingBottom + Mathf.Abs(firstPosition) + 160;

        RectTransform rt = obj2.transform.parent.GetComponent<RectTransform>();
        Vector2 size = rt.sizeDelta;
        rt.sizeDelta = new Vector2(size.x, v);

        initPlayer();

        // Both branches equal 1 - index/count. With 5 games and the last played at index 2 the
        // list starts at 0.6, and index 0 gives 1, the top.
        this.v = (lastPlayedGameIndex + 1) != gameInfos.Count ? 1 - lastPlayedGameIndex * 1f / gameInfos.Count : 1 - (gameInfos.Count - 1) * 1f / gameInfos.Count;
        scrollRect.verticalNormalizedPosition = this.v;

        StartCoroutine(PlayAnimation());
    }

    private void initPlayer()
    {
        var data = GameData.GetPlayerData();

        // The slider's maximum is the experience needed for the next level and its value is the
        // current experience; OnExpChanged repeats this whenever experience changes.
        sliderPlayerExp.maxValue = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(GameData.GetPlayerData().Level + 1);
        sliderPlayerExp.value = GameData.GetPlayerData().Exp;

        txtLevel.text = string.Format("LV.{0}", data.Level);
        txtCoin.text = $"{data.Coin}";
    }

    /// <summary>
    /// 时限奖励按钮
    /// </summary>
    private void initTimeRewardButton()
    {
        timerRewardCall();
        // The timer is registered only once per view instance; later calls just refresh the
        // display immediately through timerRewardCall.
        if (timerReward == null)
        {
            timerReward = Timer.Register(1, () => { timerRewardCall(); }, null, true, true);
        }
    }

    private void timerRewardCall()
    {

        // An empty countdown string means the wait is over, so the countdown object is hidden.
        txtTimeReward.text = getCountDonwTimeStr();
        if (txtTimeReward.text == string.Empty)
        {
            txtTimeObject.SetActive(false);
        }
        else
        {
            txtTimeObject.SetActive(true);
        }
        string path = "icon-giftbox-unclick";
        // The ready sprite and Ready state are chosen once the elapsed time exceeds the configured
        // wait; slotIconState feeds the analytics sent in OnResume.
        if (hasTimeReward())
        {
            path = "timerReward";
            slotIconState = SlotIconState.Ready;
        }
        else
        {
            path = "icon-giftbox-unclick";
            slotIconState = SlotIconState.NotReady;
        }

        statuImage.SetSprite(path);

        // Runs on every refresh, but shakeAnim builds a sequence only when none is playing, so
        // repeated calls don't stack tweens.
        shakeAnim();
    }

    private void shakeAnim()
    {
        if (hasTimeReward())
        {
            if (mySequence == null || !mySequence.IsPlaying())
            {
                Transform transform = giftPanel.GetComponent<Transform>();
                mySequence = DOTween.Sequence();
                // With step 0.04 the timeline runs as follows. A 0.12 s pause, then scaling to
                // 0.8, 1.2 and 1.0 over 0.08 s each, ending at 0.36 s. A 15° tilt inserted at 0.32
                // s ends at 0.40 s. Then come -10°, 5° and 0° over 0.16, 0.16 and 0.08 s, and a 1
                // s pause, for 1.8 s per loop, repeated endlessly through SetLoops(-1).
                float step = 0.04f;
                mySequence.AppendInterval(step * 3f);
                mySequence.Append(transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), step * 2f));
                mySequence.Append(transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), step * 2f));
                mySequence.Append(transform.DOScale(new Vector3(1f, 1f, 1f), step * 2f));
                mySequence.Insert(step * 8f, transform.DORotate(new Vector3(0f, 0f, 15f), step * 2f));
                mySequence.Append(transform.DORotate(new Vector3(0f, 0f, -10f), step * 4f));
                mySequence.Append(transform.DORotate(new Vector3(0f, 0f, 5f), step * 4f));
                mySequence.Append(transform.DORotate(new Vector3(0f, 0f, 0f), step * 2f));
                mySequence.AppendInterval(step * 25f);
                mySequence.SetLoops(-1);
            }
        }
        else
        {
            // Killing the sequence leaves the panel wherever the tween stopped, so scale and
            // rotation are then reset to identity.
            if (mySequence != null && mySequence.IsPlaying())
            {
                mySequence.Kill();
            }
            //stop shake
            Transform transform = giftPanel.GetComponent<Transform>();
            transform.localScale = Vector3.one;
            transform.localEulerAngles = Vector3.zero;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // The timer is paused while the app is suspended, but the countdown itself comes from
        // wall-clock time, so the display catches up on the next refresh.
        if (timerReward != null)
        {
            if (pause)
            {
                timerReward.Pause();
            }
            else
            {
                timerReward.Resume();
            }
        }
    }
    #endregion

    #region events
    private void onItemClick(ResponseGameInfo gameInfo)
    {
        // On a parse failure the method logs and returns early. The finally block still runs then,
        // but it sends the click analytics only when parsing succeeded.
        bool parsed = false;
        try
        {
            LevelManager.gameType = (GameType)Enum.Parse(typeof(GameType), gameInfo.GameType);
            LevelManager.gameName = gameInfo.Name;
            parsed = true;
        }
        catch (Exception e)
        {
            LogUtil.LogError("游戏类型错误");
            return;
        }
        finally
        {
            if (parsed)
            {
                PbAnalytics.LogAppEvent(enFirebase.homepage_gamelist, "click", LevelManager.gameType.ToString());
            }
        }
        // Locked games open the unlock dialog. Unlocked ones are recorded as last played and then
        // start either the forced newbie level or section selection.
        bool isUnLock = GameData.Instance.mGameUnlockData.IsUnlock(gameInfo.GameType);
        if (!isUnLock)
        {
            ContextManager.Instance.Push(new UnLockGameContext(false));
        }
        else
        {
            GameData.SetLastPlayGame(LevelManager.gameType);
            if (GameData.IsForceNewbieGuide(LevelManager.gameType))
            {
                LevelManager.playNewbieLevel(LevelManager.gameType);
            }
            else
            {
                // The view's own exit animation starts 0.1 s later, while PlayAnimation plays the
                // entry exits; its callback clears the context stack and pushes section selection.
                Timer.Register(0.1f, () =>
                {
                    _animator.Play("OnExit", -1, 0);
                });

                bool isExit = true;
                System.Action callback = ()=>
                {
                    ContextManager.Instance.PopAll();
                    ContextManager.Instance.Push(new SectionSelectContext(-1));
                };

                // The callback runs once every entry has been activated and told to play OnExit,
                // not after those animations finish.
                StartCoroutine(PlayAnimation(isExit, callback));
            }
        }
    }

    public void OnBtnSettingClicked()
    {
        ContextManager.Instance.Push(new SettingContext());
        PbAnalytics.LogAppEvent(enFirebase.homepage_settings);
    }

    public void OnBtnEmailClicked()
    {
        EmailUtil.ContactUs(EmailUtil.getDefalutContent());
        PbAnalytics.LogAppEvent(enFirebase.contact);
    }

    public void OnBtnFackbookClicked()
    {
        PelvavikLog.LogError("暂未开放");
    }

    public void OnBtnTimeRewardClicked()
    {
        // The slot context opens only after the wait has passed, and the display is refreshed at
        // once; clicks are logged as Ready or NotReady accordingly.
        if (hasTimeReward())
        {
            ContextManager.Instance.Push(new SlotContext());
            timerRewardCall();
            PbAnalytics.LogAppEvent(enFirebase.homepage_chest);
            PbAnalytics.LogAppEvent(enFirebase.slotmachine_icon_click, new Dictionary<string, object> { { "State", SlotIconState.Ready.ToString() } });
        }
        else
        {
            LogUtil.Log("cool time");
            PbAnalytics.LogAppEvent(enFirebase.slotmachine_icon_click, new Dictionary<string, object> { { "State", SlotIconState.NotReady.ToString() } });
        }
    }

    public void OnBtnPlayerExpClicked()
    {
        ContextManager.Instance.Push(new PlayerLevelContext());
    }

    public void OnBtnGoldClicked()
    {
        // 入口Home界面
        ContextManager.Instance.Push(new ShopContext(IAPFrom.homepage));

        PbAnalytics.LogAppEvent(enFirebase.gold_click, new Dictionary<string, object>()
        {
            { "from", "Home"}
        });
    }

    private void OnCoinChanged(HUIEvent hUIEvent)
    {
        // int_param1 and int_param2 carry the previous and current coin totals, so going from 100
        // to 150 gives a delta of 50.
        int prev = hUIEvent.m_eventParams.int_param1;
        int curr = hUIEvent.m_eventParams.int_param2;
        int delta = curr - prev;
        if (delta > 0)
        {
            // Gains from the shop or a video fly delta coins from startPoint to endPoint. When the
            // first coin arrives, the label counts from prev to curr over animTime and the gold
            // info plays its reach animation. Other gains set the label straight from player data,
            // and zero or negative changes only tween the label.
            if (hUIEvent.m_eventParams.enCoinChangeType == enCoinChangeType.shop ||
                hUIEvent.m_eventParams.enCoinChangeType == enCoinChangeType.video)
            {
                FlyPanelController.showFlyAnim(startPoint.transform.position, startPoint.transform.position, endPoint.transform.position, delta,
                        (FlyPanelController.CoinType coinType, float animTime) =>
                        {
                            if (coinType == FlyPanelController.CoinType.First)
                            {
                                txtCoin.DoIntValueTween(prev, curr, animTime);
                                goldInfoUI.showCoinReachAnim(animTime);
                            }

                            if (coinType == FlyPanelController.CoinType.Last)
                            {
                            }
                        }
                    );
            }
            else
            {
                txtCoin.text = GameData.GetPlayerData().Coin.ToString();
            }
        }
        else
        {
            txtCoin.DoIntValueTween(prev, curr);
        }
    }

    private void OnExpChanged(HUIEvent hUIEvent)
    {
        sliderPlayerExp.maxValue = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(GameData.GetPlayerData().Level + 1);
        sliderPlayerExp.value = GameData.GetPlayerData().Exp;
        txtLevel.text = string.Format("LV.{0}", GameData.GetPlayerData().Level);
    }

    private void OnNewGameUnlock(HUIEvent hUIEvent)
    {
        RefresUnlockStatu(hUIEvent.m_eventParams.str_gameType);
    }

    private void RefresUnlockStatu(string gameName)
    {
        // Entries are named after item.GameType in initUI, so the unlocked game is found by its
        // name; Find yields null when no entry has that name.
        GameObject obj = mCaches.Find(s => s.name == gameName);
        SetUnlock(obj.transform, gameName.ToGameType(), true, false);
    }

    private void SetUnlock(Transform transItem,GameType gameType, bool isUnLocked, bool isTempUnlocked)
    {
        Transform objLock = transItem.Find("contUnlock/contLock");
        Transform objShow = transItem.Find("contUnlock/contIcon/imgShow");
        Image img = transItem.GetComponent<Image>();
        StatuImage imgIcon = transItem.Find("contUnlock/contIcon/imgIcon").GetComponent<StatuImage>();

        // The lock overlay and the showcase image are mutually exclusive. The icon turns gray only
        // when the game is neither unlocked nor on trial.
        objLock.gameObject.SetActive(!isUnLocked);
        objShow.gameObject.SetActive(isUnLocked);

        GameTypeVewData uiGameTypeData = LocalGlobalSetting.UIGameInfo.TryGet(gameType);
        Color? bgColor = uiGameTypeData.BgColor;
        img.color = bgColor == null ? UIColorDefine.Color1 : bgColor.Value;
        imgIcon.SetGray(!isUnLocked && !isTempUnlocked);

        StatuImage imglock = transItem.Find("contUnlock/contLock/imgLock").GetComponent<StatuImage>();
        Text txtLock = transItem.Find("contUnlock/contLock/imgLabelLock/Text").GetComponent<Text>();

        // Trial games get the alternate lock icon and the "str_Trial" text key instead of the
        // locked ones.
        string imgName = isTempUnlocked == false ? "icon-lock" : "Icon-lock2";
        string txtMsg = isTempUnlocked == false ? "str_LOCKED" : "str_Trial";
        imglock.SetSprite(imgName);
        txtLock.gameObject.GetOrAddComponent<MultiText>().SetKey(txtMsg);
    }

    private bool hasTimeReward()
    {
        // The reward is available once more seconds have passed since LastGotReward than the
        // configured minutes times 60; with a 30-minute setting that means over 1800 s.
        return getTimeRewardTotalSeconds() > ServerConfig.GetInstance().ServerData.timedReward.time * 60;
    }

    private double getTimeRewardTotalSeconds()
    {
        return (DateTime.Now - GameData.LastGotReward).TotalSeconds;
    }

    private string getCountDonwTimeStr()
    {
        DateTime dtleft = GameData.LastGotReward;
        // Remaining time is LastGotReward plus the configured minutes, minus now. A reward claimed
        // 20 minutes ago with a 30-minute setting leaves 10 minutes. Zero or less returns an empty
        // string, which hides the label.
        var t = dtleft.AddSeconds(ServerConfig.GetInstance().ServerData.timedReward.time * 60) - DateTime.Now;
        if (t.TotalSeconds <= 0)
        {
            return string.Empty;
        }
        return t.GetTimeSpanStr();
    }

    IEnumerator PlayAnimation(bool isExit = false, Action callback = null)
    {
        // Reads the field v. Below 0.5, meaning the list is scrolled toward the bottom, the first
        // half of mCaches is revealed instantly and only the rest is staggered; 6 entries with v =
        // 0.4 give startIndex 3.
        var isBottomHalf = v < .5f;
        var startIndex = isBottomHalf && !Mathf.Approximately(v, 1) ? mCaches.Count / 2 : 0;
        int count = 0;
        if (startIndex > 0)
        {
            for (int i = 0; i < startIndex; i++)
            {
                mCaches[i].gameObject.SetActive(true);
                var animator = mCaches[i].GetComponent<Animator>();
                animator.Play(isExit == false ? "OnEnter" : "OnExit");
            }
        }

        // On exit the last-play panel leaves before the entries; on enter it appears only after
        // all entries have been activated.
        if (isExit)
        {
            lastPlayOnHome.PlayExitAnim();
        }

        // Each further entry waits 0.01 s longer than the one before, so with startIndex 3 the
        // waits for entries 3, 4 and 5 are 0, 0.01 and 0.02 s.
        for (int i = startIndex; i < mCaches.Count; i++)
        {
            if (i > 0)
            {
                yield return new WaitForSeconds(0.01f * count);
            }
            mCaches[i].gameObject.SetActive(true);
            var animator = mCaches[i].GetComponent<Animator>();
            animator.Play(isExit == false ? "OnEnter" : "OnExit");
            count++;
        }
        if (!isExit)
        {
            lastPlayOnHome.PlayEnterAnim();
        }

        // Runs right after the last entry's Play call; onItemClick and OnLastPlayContinueClick use
        // it to switch screens.
        callback?.Invoke();
    }
    #endregion
    /// <summary>
    /// mission dialog
    /// </summary>
    public void onMissionClicked()
    {
        ContextManager.Instance.Push(new MissionContext());
    }

    #region push notification callback

    public void LocalteTheUnlockGameType(GameType gameType)
    {
        var gameInfo = gameInfos.Find(s => s.EGameType == gameType);
        int index = gameInfos.FindIndex(s => s.EGameType == gameType);
        LevelManager.gameType = gameType;
        LevelManager.gameName = gameInfo.Name;
        // Uses the same scroll formula as initUI, except that the last game goes to 0, the bottom;
        // with 4 games, index 1 gives 0.75 and index 3 gives 0.
        float v = (index + 1) != gameInfos.Count ? 1 - index * 1f / gameInfos.Count : 0;
        scrollRect.verticalNormalizedPosition = v;
        // Locked games open the unlock dialog; unlocked ones show the new-game dialog built from
        // the queued unlock data for that type.
        if (!GameData.Instance.mGameUnlockData.IsUnlock(gameInfo.GameType))
        {
            ContextManager.Instance.Push(new UnLockGameContext(false));
        }
        else
        {
            ContextManager.Instance.Push(new UnLockNewGameContext(UIQueueTempData.GetWaitUnlockGameByGameType(gameType)));
        }
    }

    #endregion

    private void restGameName()
    {
        // Relies on mCaches[i] being the entry built for gameInfos[i]. The trailing coming-soon
        // entry lies beyond gameInfos.Count and keeps its text.
        for (int i = 0; i < gameInfos.Count; i++)
        {
            ResponseGameInfo item = gameInfos[i];
            GameObject currentItem = mCaches[i];
            if (item != null && currentItem != null)
            {
                currentItem.transform.Find("contUnlock/txtGameName").GetComponent<Text>().text = item.GetName();
            }
        }
    }

    void OnUnLockNewGame(HUIEvent hUIEvent)
    {
        // The unlock dialog is closed before the new-game dialog for the unlocked type is pushed.
        ContextManager.Instance.Pop(UIType.UnLockGameView, true);
        ContextManager.Instance.Push(new UnLockNewGameContext(hUIEvent.m_eventParams.str_gameType));
    }

    private bool IsNewGame(GameType gameType)
    {
        var check = oldGameList.Contains(gameType);
        return !check;
    }

    public void OnLastPlayContinueClick()
    {
        // Type, section and level are read before the exit animation starts, so the callback
        // launches the game that was last played.
        GameType type = GameData.GetLastPlayGame();
        int sectionId = GameData.GetLastPlaySection(type);
        int level = GameData.GetLastPlayLevel(type);
        Timer.Register(0.1f, () =>
        {
            _animator.Play("OnExit", -1, 0);
        });

        StartCoroutine(PlayAnimation(true, () =>
        {
            LevelManager.playGame(type, sectionId, level);
        }));
    }

    public void OnLastPlayCloseClick()
    {
        lastPlayOnHome.PlayExitAnim();
    }
}
