/*
 * Settings screen. On enter it copies the sound, night mode and notification state into the
 * toggles, shows the current language name, and shows the device ID and app version. The language
 * name stays current through a language event that is unsubscribed on exit. Toggle handlers write
 * back to AudioManager, to HPrefs and LocalNotificationManager, and to SkinManager, while the
 * buttons log analytics and open feedback, rating, the fan page, sharing or the language screen.
 * Two hidden triggers exist: ten sound toggle changes create or toggle a shared Reporter object,
 * and onOpenTest opens TestInfoContext after the button sequence held in testOrder.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : BaseView {
    [SerializeField]
    private Image toggleBackground;

    [SerializeField]
    private Toggle toggleSound;

    [SerializeField]
    private Toggle toggleNotification;

    [SerializeField]
    private Toggle toggleNightMode;

    [SerializeField]
    private Text txtLanguageType;

    public Text deviceID;

    public Text version;

    /// <summary>
    /// Counts sound toggle changes since the view was last entered; reaching 10 opens the Reporter
    /// and restarts the count.
    /// </summary>
    private int clickedCount;

    /// <summary>
    /// Static, so a Reporter created once survives this view being closed and reopened.
    /// </summary>
    private static GameObject reporterObj;

    public void OnBtnBackClicked() {
        Singleton<ContextManager>.Instance.Pop(UIType.SettingView, true);
    }

    public override void OnEnter(BaseContext context) {
        SetActive(true);
        UpdateSoundToggleBackground();
        toggleNightMode.isOn = SkinManager.isNightMode();
        UpdateNotificationToggleBackground();

        refreshLanguageText();
        LanguagesManager.Instance.OnLanguageChangedEvent += Instance_OnLanguageChangedEvent;
        // Each visit starts the hidden count from zero.
        this.clickedCount = 0;

        deviceID.text = SystemInfo.deviceUniqueIdentifier;
        version.text = "谜题王者 V" + Application.version;
    }

    private void Instance_OnLanguageChangedEvent(enLanguage arg1, enLanguage arg2) {
        refreshLanguageText();
    }

    public override void OnExit(BaseContext context) {
        SetActive(false);
        LanguagesManager.Instance.OnLanguageChangedEvent -= Instance_OnLanguageChangedEvent;
    }

    /// <summary>
    /// Re-syncs the sound and notification toggles when returning from a view that was pushed on
    /// top.
    /// </summary>
    public override void OnResume(BaseContext context) {
        base.OnResume(context);
        UpdateSoundToggleBackground();
        UpdateNotificationToggleBackground();
    }

    private void UpdateSoundToggleBackground() {
        this.toggleSound.isOn = !AudioManager.IsMuted;
    }

    private void UpdateNotificationToggleBackground() {
        // Notifications default to on when the preference has never been stored.
        this.toggleNotification.isOn = HPrefs.GetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", true);
    }

    /// <summary>
    /// Re-reads the muted state into the toggle, and every change counts toward the hidden Reporter
    /// trigger.
    /// </summary>
    public void OnSoundToggleChanged(bool value) {
        AudioManager.IsMuted = !value;
        UpdateSoundToggleBackground();
        OnBtnReporter();
    }

    public void OnBtnRateusClicked() {
        PbAnalytics.LogAppEvent(enFirebase.setting_rateus, null, null);
        GamePlayTimeLogic.Instance.DoRateUs();
    }

    public void OnBtnSendFeedbackClicked() {
        EmailUtil.ContactUs(EmailUtil.getDefalutContent());
    }

    public void OnLikeFacebookFanPageClicked() {
        PbAnalytics.LogAppEvent(enFirebase.facebookfanpage, null, null);
        Application.OpenURL(LocalGlobalSetting.FACEBOOK_URL);
    }

    public void OnBtnInviteFriendClicked() {
        ShareManager.ShareResourceImage(ShareManager.GetShareText(enShareType.setting), enShareType.setting);
    }

    public void OnNotificationToggleChanged(bool value) {
        HPrefs.SetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", value);
        // Passes the stored value, read back with the same key and default, to the notification
        // manager.
        LocalNotificationManager.Instance.UpdateNoficication(HPrefs.GetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", true));
    }

    public void OnNightModeToggleChanged(bool value) {
        SkinManager.Instance.changeNightMode(value);
    }

    public void OnBtnLanguageClicked() {
        Singleton<ContextManager>.Instance.Push(new LanguageSettingContext());
    }

    public void OnBtnCopyClicked() {
        UniClipboard.SetText(deviceID.text);
    }

    private void refreshLanguageText() {
        this.txtLanguageType.text = Localization.GetLoacalDisplayName(LanguagesManager.Instance.GetLanguageType(LanguagesManager.Instance.LanguageType));
    }

    private void OnBtnReporter() {
        clickedCount++;
        if (clickedCount >= 10) {
            CreateReporter();
            clickedCount = 0;

        }
    }
    /// <summary>
    /// The first call loads View/Reporter from Resources and shows it; later calls flip its active
    /// state and show it when it becomes active. The logged order is 1 for a creation and 2 for a
    /// toggle.
    /// </summary>
    public void CreateReporter() {
        var order = 0;
        if (!reporterObj) {
            reporterObj = Instantiate(Resources.Load("View/Reporter") as GameObject);
            reporterObj.name = "Reporter";
            order = 1;
        } else {
            reporterObj.SetActive(!reporterObj.activeSelf);
            order = 2;
        }
        if (reporterObj.activeSelf) {
            reporterObj.GetComponent<Reporter>().doShow();
        }
        LogUtil.LogError("report:" + order);
    }

    int orderIndex = 0;
    /// <summary>
    /// The expected button sequence for opening the hidden test screen.
    /// </summary>
    int[] testOrder = { 0, 0, 2, 2, 1, 1, 3, 3 };
    /// <summary>
    /// Advances on each matching input and opens TestInfoContext once all eight inputs match. A
    /// wrong input restarts the sequence, counting as its first step when it equals the first
    /// expected value; for example, the inputs 0, 0, 2, 0 leave orderIndex at 1.
    /// </summary>
    public void onOpenTest(int order) {
        if (order == testOrder[orderIndex]) {
            orderIndex++;
            if (orderIndex == testOrder.Length) {
                Singleton<ContextManager>.Instance.Push(new TestInfoContext());
                orderIndex = 0;
            }
        } else if (order == testOrder[0]) {
            orderIndex = 1;
        } else {
            orderIndex = 0;
        }
    }
}
