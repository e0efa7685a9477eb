/*
 * Drives the in-level HUD: GameContext carries the section name and level number for the title,
 * and GameView reacts to lifecycle calls from the context stack. OnEnter shows and fills the UI
 * and subscribes to game and player-data events. OnEnterAnimateEnd wires the buttons and then
 * takes one of three branches: an unlock-game popup, an unlock-section popup, or the dialog logic.
 * OnPause and OnResume detach and reattach button listeners, and OnExit undoes OnEnter. Clicks
 * mostly dispatch UI events for the game logic and log analytics, while listeners added in Start
 * let the game logic toggle the hint, undo and skip controls for the object's whole lifetime.
 */
using DG.Tweening;
using Pelvavik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Context pushed to open GameView; the parameterless constructor leaves SectionName null and
/// LevelId 0, which InitUI would show as " - 0".
/// </summary>
public class GameContext : BaseContext
{
    public string SectionName;
    public int LevelId;
    public GameContext() : base(UIType.GameView)
    { 
    }
    public GameContext(string sectionName,int levelId) : base(UIType.GameView)
    {
        this.SectionName = sectionName;
        this.LevelId = levelId;
    }
}
public class GameView : AnimateView
{
    [SerializeField]
    UnityEngine.UI.Text txtLevel;
    [SerializeField]
    Text txtGold;
    [SerializeField]
    Button btnHome;
    [SerializeField]
    Button btnPause;
    [SerializeField]
    Button btnReset;
    [SerializeField]
    Button btnUndo;
    [SerializeField]
    Button btnHint;
    [SerializeField]
    Button btnSkip;
    [SerializeField]
    Button btnVideo;
    [SerializeField]
    Button btnShop;
    [SerializeField]
    Button btnMission;
    [SerializeField]
    Button btnHonor;

    [SerializeField]
    GameObject buttons;
    [SerializeField]
    Text txtHintCoint;
    [SerializeField]
    List<Button> actionButtons = new List<Button>();
    [SerializeField]
    GameObject goUndoButton;

    [SerializeField]
    GameObject contHalfTip;
    [SerializeField]
    Text txtHalfCountDown;

    [SerializeField]
    GameObject startPoint;
    [SerializeField]
    GameObject endPoint;

    [SerializeField] GoldInfoUI goldInfoUI;
    [SerializeField] HonorButton honorButton;

    Timer halfOffTimer;
    [SerializeField]
    HintAnimController hintAnimController;
    public GameObject pauseRedDot;

    /// <summary>
    /// Runs once the enter animation finishes, so the buttons only respond after it. The
    /// unlock-game check comes first, so when both a game and a section unlock are pending only the
    /// game popup is pushed here; both checks also need the current level to have reached the
    /// server's trialSectionLevel.
    /// </summary>
    protected override void OnEnterAnimateEnd(BaseContext context)
    {
        InitButtonsEvent();
        if (GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString()) && LevelManager.currentLevel >= MonoSingleton<ServerConfig>.GetInstance().GetServerData().global.trialSectionLevel)
        {
            //解锁游戏弹框
            Singleton<ContextManager>.Instance.Push(new UnLockGameContext(true));
        }
        else if (GameData.GetTempSectionUnlockData().IsUnlock(LevelManager.currentSection + string.Empty) && LevelManager.currentLevel >= MonoSingleton<ServerConfig>.GetInstance().GetServerData().global.trialSectionLevel)
        {
            //解锁段弹框
            Singleton<ContextManager>.Instance.Push(new UnLockSectionContext(LevelManager.currentSection, true));
        }
        else
        {
            // A pending delay flag is consumed here: it is cleared and the method returns, so
            // neither the dialog nor the honor animation below runs on this entry.
            if(GameData.IsDelayDialogDisplay())
            {
                GameData.SetDelayDialogDisplay(false);
                return;
            }
            else
            {
                MonoSingleton<DialogLogic>.Instance.DisplayDialog();
            }
        }
        honorButton.showHonorChangedAnimIfNeed();
    }
    protected override void OnExitAnimateEnd(BaseContext context)
    {
        base.OnExitAnimateEnd(context);
        // Hidden only after the exit animation, so the animation stays visible while it plays.
        this.SetActive(false);
    }
    public override void OnEnter(BaseContext context)
    {
        // Guide levels start with the action buttons hidden; OnBtnSkipNewbieGuide or the
        // UI_Game_Skip event shows them again.
        buttons.SetActive(!LevelManager.isGuideLevel());
        this.SetActive(true);
        InitUI(context);
        base.OnEnter(context);
        // These five subscriptions last only while the view is on the stack; OnExit removes the
        // same set, so any new one must be added in both places.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Completed, OnGameCompleted);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_PlayerCoin_Changed, OnCoinChanged);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_PlayerExp_ChangeLog, OnExpChanged);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_PlayerLevel_Changed, OnPlayerLevelChanged);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_PAUSE_RED_DOT, OnPauseRedDotChanged);
    }
    /// <summary>
    /// Updates the labels at once so they are right before the first 1 s tick. One timer is
    /// registered and kept until exit: later calls only pause it when the offer is over and resume
    /// it when the offer is on again.
    /// </summary>
    private void InitHalfOffCountDown()
    {
        halfCountDownCall();
        if (GameData.IsInHalfOffTime())
        {
            if(halfOffTimer == null)
            {
                halfOffTimer = Timer.Register(1f, () =>
                {
                    halfCountDownCall();
                }, null, true);
            }
            else if(halfOffTimer.isPaused)
            {
                halfOffTimer.Resume();
            }
        }
        else
        {
            if(halfOffTimer != null)
                halfOffTimer.Pause();
        }        
    }

    /// <summary>
    /// Shows the remaining half-off time, e.g. an end time 10 min 30 s from now gives a TimeSpan of
    /// 00:10:30 for GetTimeSpanStr; outside the offer the tip is hidden and the label cleared. The
    /// hint-coin label is refreshed on every tick either way.
    /// </summary>
    private void halfCountDownCall()
    {
        if (!GameData.IsInHalfOffTime())
        {
            txtHalfCountDown.text = string.Empty;
            contHalfTip.gameObject.SetActive(false);
        }
        else
        {
            contHalfTip.gameObject.SetActive(true);
            TimeSpan count = GameData.GetHalfOffOverTime() - DateTime.Now;
            txtHalfCountDown.text = MiscExtension.GetTimeSpanStr(count);
        }
        txtHintCoint.text = GameData.GetHintCoin().ToString();
    }

    public override void OnPause(BaseContext context)
    {
        // Removing listeners while another context is on top keeps clicks from reaching this view;
        // mission and honor are made non-interactable too.
        this.ResetButtonsEvent();
    }
    public override void OnResume(BaseContext context)
    {
        // The coin count may have changed under another screen such as the shop, so the label is
        // set straight from player data.
        txtGold.text = GameData.GetPlayerData().Coin.ToString();
        this.InitButtonsEvent();
        // Rechecks the offer, resuming or pausing the one timer.
        InitHalfOffCountDown();
    }
    public override void OnExit(BaseContext context)
    {
        this.ResetButtonsEvent();
        if (halfOffTimer != null)
        {
            halfOffTimer.Cancel();
            // Nulling the field makes the next InitHalfOffCountDown register a fresh timer instead
            // of resuming a cancelled one.
            halfOffTimer = null;
        }
        base.OnExit(context);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Completed, OnGameCompleted);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_PlayerCoin_Changed, OnCoinChanged);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_PlayerExp_ChangeLog, OnExpChanged);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_PlayerLevel_Changed, OnPlayerLevelChanged);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_PAUSE_RED_DOT, OnPauseRedDotChanged);
    }
    void Start()
    {
        // Unlike the OnEnter subscriptions, these stay for the object's whole lifetime and are
        // removed only in OnDestroy, so game logic can reach the view even while it is paused or
        // off the stack.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Enable_GameViewUndoButton, OnEnableUndoButton);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Disable_GameViewButtons, OnDisableGameViewButtons);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Set_GameHitButtonInteractable, OnSetGameHitButtonInteractable);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Set_UndoButtonInteractable, OnSetUndoButtonInteractable);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Skip, onSkipEvent);
    }

    private void OnDestroy()
    {
        // Cancels the timer in case OnExit never ran.
        if (halfOffTimer != null)
            halfOffTimer.Cancel();
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Enable_GameViewUndoButton, OnEnableUndoButton);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Disable_GameViewButtons, OnDisableGameViewButtons);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Set_GameHitButtonInteractable, OnSetGameHitButtonInteractable);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Set_UndoButtonInteractable, OnSetUndoButtonInteractable);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Skip, onSkipEvent);
    }
    void OnEnable()
    {
    }
    void OnDisable()
    {
    }
    #region 界面事件响应
    void InitButtonsEvent()
    {
        // Runs first because UnityEvent.AddListener does not skip a listener already present;
        // without it, re-entering or resuming would make one click fire its handler twice.
        ResetButtonsEvent();
        btnHome.onClick.AddListener(OnBtnHomeClicked);
        btnPause.onClick.AddListener(OnBtnPauseClicked);
        btnReset.onClick.AddListener(OnBtnResetClicked);
        btnUndo.onClick.AddListener(OnBtnUndoClicked);
        btnHint.onClick.AddListener(OnBtnHintClicked);
        btnSkip.onClick.AddListener(OnBtnSkipNewbieGuide);
        btnVideo.onClick.AddListener(OnBtnVideoClicked);
        btnShop.onClick.AddListener(OnBtnCoinClicked);
        // Mission and honor get no listeners here; only their interactable state follows the
        // wiring of the other buttons.
        btnMission.interactable = true;
        btnHonor.interactable = true;
    }
    void ResetButtonsEvent()
    {
        btnHome.onClick.RemoveListener(OnBtnHomeClicked);
        btnPause.onClick.RemoveListener(OnBtnPauseClicked);
        btnReset.onClick.RemoveListener(OnBtnResetClicked);
        btnUndo.onClick.RemoveListener(OnBtnUndoClicked);
        btnHint.onClick.RemoveListener(OnBtnHintClicked);
        btnSkip.onClick.RemoveListener(OnBtnSkipNewbieGuide);
        btnVideo.onClick.RemoveListener(OnBtnVideoClicked);
        btnShop.onClick.RemoveListener(OnBtnCoinClicked);
        btnMission.interactable = false;
        btnHonor.interactable = false;
    }
    void InitUI(BaseContext context)
    {
        // context must be a GameContext: gameInfo is used below without a null check.
        GameContext gameInfo = context as GameContext;
        // Each entry resets hint and undo to interactable and the action buttons to enabled,
        // whatever the previous level left.
        SetButtonsEnable(true);
        SetBtnHintStatu(true);
        SetBtnUndoStatu(true);
        InitHalfOffCountDown();
        // The undo button stays hidden until the UI_Enable_GameViewUndoButton event arrives.
        goUndoButton.SetActive(false);
        // For SectionName "A" and LevelId 3 the title reads "A - 3".
        txtLevel.text = string.Format("{0} - {1}", gameInfo.SectionName, gameInfo.LevelId);
        txtGold.text = GameData.GetPlayerData().Coin.ToString();
        txtHintCoint.text = GameData.GetHintCoin().ToString();
        // Skip is shown only on guide levels, matching the hidden buttons set in OnEnter.
        if(LevelManager.isGuideLevel())
        {
            btnSkip.gameObject.SetActive(true);
        }
        else
        {
            btnSkip.gameObject.SetActive(false);
        }
        pauseRedDot.SetActive(PauseView.IsNeedRedDot());
    }
    #region button clickevent
    public void OnBtnHomeClicked()
    {
        // Clears the whole context stack before the home scene is loaded after a 0.45 s delay.
        Singleton<ContextManager>.Instance.PopAll();
        PelvavikSceneManager.DelayLoadToHome(0.45f);
        PbAnalytics.LogAppEvent(enFirebase.gamepaly_homepage, "from", LevelManager.gameType.ToString());
    }
    public void OnBtnPauseClicked()
    {
        Singleton<ContextManager>.Instance.Push(new PauseContext());
        PbAnalytics.LogAppEvent(enFirebase.gameplay_pause, "from", LevelManager.gameType.ToString());
    }
    public void OnBtnResetClicked()
    {
        // The reset itself is done by whoever handles UI_Game_Reset; this view only broadcasts it
        // and logs.
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Reset);
        int eventType = (int)enFirebase.level_retry;
        // The reported level is one more than currentLevel, e.g. currentLevel 0 is logged as "1";
        // time is seconds since app start as a string.
        Dictionary<string, object> paramsDic = new Dictionary<string, object>()
        {
            {"from",LevelManager.gameType.ToString()},
            {"section",LevelManager.getCurrentSection().GetEnName() },
            {"level",string.Format("{0}",LevelManager.currentLevel+1) },
            {"time",Time.realtimeSinceStartup+string.Empty }
        };
        PbAnalytics.LogAppEvent((enFirebase)eventType, paramsDic);
        Umeng.Analytics.Event("levelRetry");
    }
    public void OnBtnAskClicked()
    {
        ShareManager.ShareImage(ShareManager.GetShareText(enShareType.askfriend), enShareType.askfriend);
    }
    public void OnBtnHintClicked()
    {
        // DoCoinHint's result picks the path: true leads to the sound, the daily hint task, the
        // hint event and analytics; false opens the shop from the game page instead.
        if (GameData.DoCoinHint())
        {
            //消耗金币 给予提示
            if((LevelManager.gameType != GameType.ESCAPE)&&(LevelManager.gameType != GameType.ONESTROKE))
            {
                // No hint sound is played for the ESCAPE and ONESTROKE game types.
                AudioManager.PlayOneShot(eAudioId.hint);
            }            
            TaskDataDailyHint.update();
            Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint);
            Umeng.Analytics.Event("gameplay_hint");
            int eventType = (int)enFirebase.use_hint;
            // state compares seconds since the last pointer release recorded by hintAnimController
            // with the server's hintGuideTime, the same delay that controller waits before shaking
            // the hint button: released at 100.0 s and clicked at 104.6 s rounds to 5, which gives
            // "normal" if hintGuideTime is 5 or more, else "tip".
            Dictionary<string, object> paramsDic = new Dictionary<string, object>()
            {
                {"level",string.Format("{0}",LevelManager.currentLevel+1)},
                {"from",LevelManager.gameType.ToString()},
                {"section",LevelManager.getCurrentSection().GetEnName()},
                {"state",Mathf.RoundToInt(Time.realtimeSinceStartup - hintAnimController.HintIntervalTime) <=
                MonoSingleton<ServerConfig>.GetInstance().ServerData.global.hintGuideTime?"normal":"tip" }, //normal 和 tip
                {"time",Time.realtimeSinceStartup+string.Empty }
            };
            PbAnalytics.LogAppEvent((enFirebase)eventType, paramsDic);
        }
        else
        {
            Singleton<ContextManager>.Instance.Push(new ShopContext(IAPFrom.gamepage));
        }
    }

    public void OnBtnVideoClicked()
    { 
    }

    public void OnBtnSkipNewbieGuide()
    {

        // Restores the buttons locally, then dispatches UI_Skip_NewbieGuide for the guide logic;
        // onSkipEvent makes the same UI change when UI_Game_Skip arrives.
        btnSkip.gameObject.SetActive(false);
        this.buttons.SetActive(true);
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Skip_NewbieGuide);
    }

    public void OnBtnUndoClicked()
    {
        // Undo is carried out by the UI_Game_Undo handler; this only broadcasts and logs.
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Undo);
        int eventType = (int)enFirebase.undo;
        Dictionary<string, object> paramsDic = new Dictionary<string, object>()
        {
            {"from",LevelManager.gameType.ToString()},
            {"section",LevelManager.getCurrentSection().GetEnName() },
            {"level",string.Format("{0}",LevelManager.currentLevel+1) },
            {"time",Time.realtimeSinceStartup+string.Empty }
        };
        PbAnalytics.LogAppEvent((enFirebase)eventType, paramsDic);
    }
    #endregion
    #endregion


    #region GameEvents
    private void OnGameCompleted(HUIEvent hUIEvent)
    {
        // GameView is popped first and the settlement screen pushed 0.4 s later; the lambda reads
        // the event's gameType, two ints and bool when the timer fires, not when the event
        // arrives.
        Singleton<ContextManager>.Instance.Pop(UIType.GameView, true);
        Timer.Register(0.4f, () =>
         {
             Singleton<ContextManager>.Instance.Push(new LevelSettlementContext(hUIEvent.m_eventParams.gameType, hUIEvent.m_eventParams.int_param1, hUIEvent.m_eventParams.int_param2, hUIEvent.m_eventParams.bool_param1));
         });
    }

    void SetButtonsEnable(bool enable)
    {
        // Toggles each Button component's enabled flag, not interactable, for every entry in
        // actionButtons; an empty list does nothing.
        foreach (Button button in actionButtons)
        {
            button.enabled = enable;
        }
    }

    /// <summary>
    /// change coin text
    /// </summary>
    /// <param name="hUIEvent"></param>
    private void OnCoinChanged(HUIEvent hUIEvent)
    {
        int oldCoin = hUIEvent.m_eventParams.int_param1;
        int newCoin = hUIEvent.m_eventParams.int_param2;
        // Only gains fly: going from 100 to 150 coins passes 50 to the fly animation, and the
        // label tween and icon pulse start when the callback reports CoinType.First, lasting
        // animTime. A loss or no change tweens the label at once with the default duration.
        if (newCoin - oldCoin > 0)
        {
            FlyPanelController.showFlyAnim(startPoint.transform.position, startPoint.transform.position, endPoint.transform.position, newCoin - oldCoin, (coinType, animTime) =>
            {
                if (coinType == FlyPanelController.CoinType.First)
                {
                    txtGold.DoIntValueTween(oldCoin, newCoin, animTime);
                    goldInfoUI.showCoinReachAnim(animTime);
                }
            });
        }
        else
        {
            txtGold.DoIntValueTween(oldCoin, newCoin);
        }
    }

    /// <summary>
    /// play exp animation
    /// </summary>
    /// <param name="hUIEvent"></param>
    void OnExpChanged(HUIEvent hUIEvent)
    {
        // Clearing before enqueueing keeps only the latest change, so a reader of PlayerExpQueue
        // sees no older entries. int_param2 carries the old coin count here.
        UIQueueTempData.PlayerExpQueue.Clear();
        UIQueueTempData.PlayerExpQueue.Enqueue(new PlayerExpValueChangee
        {
            BeforeValue = hUIEvent.m_eventParams.long_param1,
            AfterValue = hUIEvent.m_eventParams.long_param2,
            CurrentLevel = hUIEvent.m_eventParams.int_param1,
            OldCoin = hUIEvent.m_eventParams.int_param2,
        });
    }

    private void OnPlayerLevelChanged(HUIEvent huiEvent)
    {
    }
    #endregion
    #region business event
    private void OnDisableGameViewButtons(HUIEvent hUIEvent)
    {
        // Detaches all button listeners and disables mission and honor; they come back only on the
        // next InitButtonsEvent, from OnResume or the end of the enter animation.
        ResetButtonsEvent();
    }

    void OnEnableUndoButton(HUIEvent hUIEvent)
    {
        goUndoButton.SetActive(true);
    }
    void OnSetGameHitButtonInteractable(HUIEvent hUIEvent)
    {
        // HintAnimController listens to the same event to start or stop its shake animation.
        SetBtnHintStatu(hUIEvent.m_eventParams.bool_param1);
    }
    void OnSetUndoButtonInteractable(HUIEvent hUIEvent)
    {
        SetBtnUndoStatu(hUIEvent.m_eventParams.bool_param1);
    }

    void SetBtnHintStatu(bool statu)
    {
        btnHint.interactable = statu;
    }
    void SetBtnUndoStatu(bool statu)
    {
        btnUndo.interactable = statu;
    }

    #endregion



    #region 购买item方法
    public void OnBtnCoinClicked()
    {
        Singleton<ContextManager>.Instance.Push(new ShopContext(IAPFrom.gamepage));
        // Level is logged as an int here, one more than currentLevel, unlike the string used by
        // the reset and undo events.
        PbAnalytics.LogAppEvent(enFirebase.gamepage_shopcoin, new Dictionary<string, object>() { { "from", "GamePlay" }, { "level", LevelManager.currentLevel + 1 }, { "section", LevelManager.getCurrentSection().GetEnName() } });
    }
    #endregion
    void onSkipEvent(HUIEvent hUIEvent)
    {
        btnSkip.gameObject.SetActive(false);
        this.buttons.SetActive(true);
    }


    void OnPauseRedDotChanged(HUIEvent huiEvent)
    {
        // Rechecks PauseView's rule on each UI_PAUSE_RED_DOT event; InitUI does the same check on
        // entry.
        pauseRedDot.SetActive(PauseView.IsNeedRedDot());
    }
}
