/*
 * Pause menu for toggling sound, resuming, sharing an ask-friend image, or leaving for home, level
 * select or section select; each choice is logged to analytics. InitUI syncs the toggle, its label
 * and two red dots with the stored state. The navigation buttons pop every context and load the
 * home scene after 0.5 seconds. The level and section buttons push their screen in the load
 * callback. The ask-friend share is deferred to OnExit.
 */
using System.Collections.Generic;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class PauseView : BaseView
{
    [SerializeField] private Text txtSound;
    [SerializeField] private Toggle soundToggle;
    [SerializeField] private Image toggleBg;
    public GameObject sectionDot;
    public GameObject askFriendDot;

    /// <summary>
    /// Set by OnAskFriends and cleared in OnExit, which then shares 0.025 seconds after the menu
    /// has been closed.
    /// </summary>
    private bool hasAskFriendClick = false;

    public PauseView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);

        this.InitUI();
    }

    public override void OnExit(BaseContext context)
    {

        SetActive(false);
        if (hasAskFriendClick)
        {
            hasAskFriendClick = false;
            Timer.Register(0.025f, () =>
            {
                
                ShareManager.ShareImage(ShareManager.GetShareText(enShareType.askfriend),
                    enShareType.askfriend);
                
            });
        }
    }

    public void OnToggleSoundValueChanged(bool value)
    {
        #region LogCode
        PbAnalytics.LogAppEvent(enFirebase.pause_sound, "from", LevelManager.gameType.ToString());
        PbAnalytics.LogAppEvent(enFirebase.Pause_click,new Dictionary<string, object>()
        {
            {"from",LevelManager.gameType.ToString()},
            {"click","sound"}
        });
        #endregion
        
        // A checked toggle means muted; InitUI then updates the label key to match.
        AudioManager.IsMuted = soundToggle.isOn;
        this.InitUI();
    }

    private void InitUI()
    {
        Utils.GetOrAddComponent<MultiText>(txtSound.transform).SetKey(AudioManager.IsMuted ? "str_SoundOff" : "str_SoundOn");
        this.soundToggle.isOn = AudioManager.IsMuted;

        sectionDot.SetActive(GameData.IsNeedRedDot("KEY_PAUSE_SECTION"));
        askFriendDot.SetActive(GameData.IsNeedRedDot("KEY_PAUSE_ASK_FRIEND"));
    }

    public void OnBtnLevelSelectClicked()
    {
        // Game view buttons are disabled before the delayed home load; the result event below logs
        // the zero-based currentLevel plus one.
        HUIEventHelper.DisableGameViewButtons();

        // 关卡埋点
        PbAnalytics.LogAppEvent(enFirebase.get_level_result,
            new Dictionary<string, object>()
            {
                { "from", LevelManager.gameType.ToString()},
                { "section", LevelManager.getCurrentSection().GetEnName()},
                { "level", string.Format("{0}", LevelManager.currentLevel + 1) }
            }
        );
        PbAnalytics.LogAppEvent(enFirebase.Pause_click,new Dictionary<string, object>()
        {
            {"from",LevelManager.gameType.ToString()},
            {"click","level"}
        });

        // All contexts are popped first; LevelSelectContext is pushed only after the home scene
        // has loaded.
        Pelvavik.Singleton<ContextManager>.Instance.PopAll();
        PelvavikSceneManager.DelayLoadToHome(0.5f, false, () =>
        {
            Pelvavik.Singleton<ContextManager>.Instance.Push(new LevelSelectContext());
        });
    }

    public void OnBtnHome()
    {
        PbAnalytics.LogAppEvent(enFirebase.pause_home, "from", LevelManager.gameType.ToString());

        Pelvavik.Singleton<ContextManager>.Instance.PopAll();
        PelvavikSceneManager.DelayLoadToHome(0.5f, true, null);
    }

    public void OnBtnResumeClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.pause_resume, "from", LevelManager.gameType.ToString());
        this.UIPopSelf(UIType.PauseView);
    }

    public void OnBtnCloseClicked()
    {
        this.UIPopSelf(UIType.PauseView);
    }

    public void OnAskFriends()
    {
        PbAnalytics.LogAppEvent(enFirebase.Pause_click,new Dictionary<string, object>()
        {
            {"from",LevelManager.gameType.ToString()},
            {"click","askFriend"}
        });
        // The share itself runs in OnExit after the pop below.
        hasAskFriendClick = true;
        if (GameData.IsNeedRedDot("KEY_PAUSE_ASK_FRIEND"))
        {
            GameData.SetNeedRedDot("KEY_PAUSE_ASK_FRIEND", false);
            // Only when the dot was set is it cleared and UI_PAUSE_RED_DOT dispatched, so
            // listeners can refresh.
            HUIEventHelper.DispatchUIEvent(enUIEventID.UI_PAUSE_RED_DOT);
        }
        this.UIPopSelf(UIType.PauseView);
    }

    public void OnSectionSelect()
    {
        HUIEventHelper.DisableGameViewButtons();
        PbAnalytics.LogAppEvent(enFirebase.Pause_click,new Dictionary<string, object>()
        {
            {"from",LevelManager.gameType.ToString()},
            {"click","section"}
        });

        Pelvavik.Singleton<ContextManager>.Instance.PopAll();
        PelvavikSceneManager.DelayLoadToHome(0.5f, false, () =>
        {
            Pelvavik.Singleton<ContextManager>.Instance.Push(new SectionSelectContext(-1, false));
        });

        if (GameData.IsNeedRedDot("KEY_PAUSE_SECTION"))
        {
            GameData.SetNeedRedDot("KEY_PAUSE_SECTION", false);
        }
    }

    /// <summary>
    /// True when either pause red-dot key is set, letting callers flag the pause button.
    /// </summary>
    public static bool IsNeedRedDot()
    {
        return GameData.IsNeedRedDot("KEY_PAUSE_SECTION") || GameData.IsNeedRedDot("KEY_PAUSE_ASK_FRIEND");
    }
}
