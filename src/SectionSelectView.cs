/*
 * Builds the chapter list for the current game type. initUI destroys the old items and spawns one
 * prefab per normal or extended section, setting its progress, badge, lock, mask, price and
 * colour. It then positions the items, sizes the scroll content, animates them in and plays
 * fireworks for a newly completed section. Switching tabs rebuilds the list, while a
 * Data_UnLockSection event only reapplies lock state through refreshUI. Items are kept in caches,
 * named by section Id. Clicking an item either pushes an unlock screen or animates out and opens
 * the levels or the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class SectionSelectView : AnimateView {

    public VerticalLayoutGroup group;

    public GameObject sectionPrefab;

    public Text title;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private ParticleSystem p1, p2;

    /// <summary>
    /// These layout values are in anchored-position units: the top offset before the first item,
    /// the item height, and the gap between items. initUI negates them so items are placed
    /// downward.
    /// </summary>
    [SerializeField]
    private float startPosition = 75;

    [SerializeField]
    private float itemHeight = 240;

    [SerializeField]
    private float spacingBottom = 68;

    /// <summary>
    /// Extra delay per item index in PlayItemAnimation: item i waits i times this value after item
    /// i-1 appears.
    /// </summary>
    [SerializeField]
    private float itemAnimationIntervalTime = 0.01f;

    /// <summary>
    /// Spawned items in section order, each named by its section Id. Clear empties the list, and a
    /// non-empty list makes OnEnter return early.
    /// </summary>
    private List<GameObject> caches = new List<GameObject>();

    /// <summary>
    /// Context of the current entry. Its newAchSectionId drives badge hiding, scroll position and
    /// fireworks, and is reset to -1 once the section has been celebrated.
    /// </summary>
    SectionSelectContext mContext;

    /// <summary>
    /// 未开启锁
    /// </summary>
    public Sprite lockImage;
    /// <summary>
    /// 已开启锁
    /// </summary>
    public Sprite unlockImage;


    [SerializeField]
    private ToggleGroup toggleGroup;

    [SerializeField]
    private Toggle toggleNormal;

    [SerializeField]
    private Toggle toggleExtend;

    [SerializeField]
    private RectTransform trans;

    [SerializeField]
    private Image imgFlagNew;

    /// <summary>
    /// The last tab that triggered a rebuild, so a repeated on event for the same tab is ignored.
    /// </summary>
    private Toggle currentSelectToggle;
    //游戏解锁
    private bool IsTempGameUnlock = false;

    public override void OnEnter(BaseContext context) {
        // An already built list means the view is still populated, so re-entry neither rebuilds
        // nor adds a second unlock listener.
        if (caches.Count != 0) {
            return;
        }
        mContext = context as SectionSelectContext;
        SetActive(true);

        // 默认配置关卡
        toggleNormal.isOn = true;

        // Builds the list for whichever tab is now active, which is the standard tab on a fresh
        // entry.
        initUI();

        // Reapplies lock state in place whenever a section is unlocked; this listener is removed
        // again in OnExit.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_UnLockSection, OnUnLockSection);


        base.OnEnter(context);
    }

    public override void OnExit(BaseContext context) {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_UnLockSection, OnUnLockSection);
        ClearCaches();
        PlayFlyOutAudioDelay(0.1f);
        SetActive(false);

        // Exit runs the end-of-animation cleanup immediately, which destroys all spawned items.
        OnExitAnimateEnd(context);
    }


    protected override void OnExitAnimateEnd(BaseContext context) {
        Clear();
        SetActive(false);
    }
    /// <summary>
    /// Bound to both tab toggles. The old tab's off event only hides the particles; the new tab's
    /// on event rebuilds the list unless that tab is already shown.
    /// </summary>
    public void onToggleValueChanged(bool v) {
        if (v) {
            Toggle curToggle = getActiveTogggle();
            if (currentSelectToggle == curToggle) return;
            currentSelectToggle = curToggle;
            initUI();
        } else {
            p1.gameObject.SetActive(false);
            p2.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 获取当前选中Toggle
    /// </summary>
    /// <returns></returns>
    private Toggle getActiveTogggle() {
        IEnumerable<Toggle> toggles = this.toggleGroup.ActiveToggles();
        foreach (var tog in toggles) {
            if (tog.isOn) return tog;
        }

        // Falls back to the standard tab when the group reports no toggle on, so callers always
        // get a toggle.
        return toggleNormal;
    }
    /// <summary>
    /// 根据关卡状态初始化UI
    /// </summary>
    private void initUI() {
        title.text = GameConfig.GetLocalDisplayName(LevelManager.gameType);
        p1.gameObject.SetActive(false);
        p2.gameObject.SetActive(false);
        // Stops any item or firework coroutine from the previous build before its items are
        // destroyed.
        StopAllCoroutines();
        // True when this game type has extended sections; only then is the tab row shown.
        bool isHideToggleGroup = GameConfig.HasExtendSections(LevelManager.gameType);
        toggleGroup.gameObject.SetActive(isHideToggleGroup);

        Clear();
        // Any active tab not named ToggleStandard counts as the extended tab.
        var isExtend = getActiveTogggle().name != "ToggleStandard";

        if (isHideToggleGroup) {
            if (isExtend) {
                // Opening the extended tab records this in HPrefs, so InitNewFlag hides the new
                // marker for this game type from then on.
                setExtSectionFlag(true);
            }
        }
        InitNewFlag();


        // Moves the list's top edge down 140 units when there is one header row, or 260 when the
        // tab row is also shown.
        trans.offsetMax = !isHideToggleGroup ? new Vector2(0, -140) : new Vector2(0, -260); //display one line or two line

        List<ResponseSection> sections = !isExtend? GameConfig.GetNormalSections(LevelManager.gameType): GameConfig.GetExtendSections(LevelManager.gameType) ;
        //游戏解锁
        IsTempGameUnlock = GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());

        for (int i = 0; i < sections.Count; i++) {
            var item = sections[i];
            //根据难度级取序列用于颜色设置
            var sameLevelList = sections.FindAll(s => s.difficulty == item.difficulty);
            // The item's position among sections of the same difficulty picks its colour key; for
            // example, the third section of difficulty "easy" uses "EASY 2".
            var indexOfLevelList = sameLevelList.IndexOf(item);
            //Clone Item
            var itemObj = GameObject.Instantiate(sectionPrefab);
            // Items are spawned hidden; PlayItemAnimation activates each one in turn.
            itemObj.SetActive(false);
            caches.Add(itemObj);

            // Named by section Id so refreshUI and PlayFire can find the item later.
            itemObj.name = item.Id.ToString();
            itemObj.transform.SetParent(group.transform);
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.localPosition = Vector3.zero;

            //设置显示Item数据
            //名称
            itemObj.transform.Find("name").GetComponent<Text>().text = item.Name;
            var progressIndex = LevelManager.getProgress(item.Id);
            // Shown as completed levels over the section's level count, for example "4/12".
            var progress = progressIndex + "/" + item.Count;
            //进度
            itemObj.transform.Find("progress").GetComponent<Text>().text = progress;
            //星星

            var isAnimateProgress = false;
            // A complete section shows its badge, except the section just completed, whose badge
            // is left for PlayFire to animate.
            if (mContext.newAchSectionId == -1) {
                isAnimateProgress = progressIndex == item.Count;

            } else {
                isAnimateProgress = progressIndex == item.Count &&
                    !(mContext.newAchSectionId == item.Id);
            }
            itemObj.transform.Find("imgBadge/Image").gameObject.SetActive(isAnimateProgress);

            //解锁条件
            var isNeedUnlock = false;
            // While the temp game unlock data reports this game type, every section except the
            // first is masked. Those that need unlocking also show the lock icon, and all of them
            // show the unlock price.
            if (i != 0 && IsTempGameUnlock) {
                itemObj.transform.Find("mask").gameObject.SetActive(true);
                if (item.NeedUnlock) {
                    itemObj.transform.Find("lock").gameObject.SetActive(true);
                }
                isNeedUnlock = true;
                
            } else if (item.NeedUnlock && GameLockData.Instance.IsLock(LevelManager.gameType, item.Id, true)) {
                // A section the lock data still reports as locked shows its lock. If a temp unlock
                // is recorded for it, the lock switches to the open sprite and stays unmasked;
                // otherwise the section is masked.
                var lockObj = itemObj.transform.Find("lock").gameObject;
                lockObj.SetActive(true);
                if (GameData.GetTempSectionUnlockData().IsUnlock(item.Id + string.Empty)) {
                    lockObj.GetComponent<Image>().sprite = unlockImage;
                } else {
                    itemObj.transform.Find("mask").gameObject.SetActive(true);
                }
                isNeedUnlock = true;
            } else {
                // Sections that need no unlock, or are already unlocked, get no mask.
                itemObj.transform.Find("mask").gameObject.SetActive(false);
                isNeedUnlock = false;
            }


            //解锁试玩锁
            if (isNeedUnlock) {
                var unlockObj = itemObj.transform.Find("unlock");
                var coin = unlockObj.Find("Text").GetComponent<Text>();
                coin.text = item.UnlockCoins.ToString();
            }
            // The price object is shown exactly when one of the lock branches applied.
            itemObj.transform.Find("unlock").gameObject.SetActive(isNeedUnlock);
            //标记为最近进入关卡
            var isLastPlay = GameData.GetLastPlaySection(LevelManager.gameType) == item.Id;
            itemObj.transform.Find("Image_lastPlay").gameObject.SetActive(isLastPlay);
            //绑定事件
            var index = i;
            // Copies the loop counter into a local, because a lambda capturing i would see its
            // final value after the loop ends.
            itemObj.GetComponent<Button>().onClick.AddListener(() => onItemClick(index, item));
            //根据难度级取颜色
            itemObj.GetComponent<Image>().color = LocalGlobalSetting.sectionItemColor.TryGet(item.difficulty.ToUpper() + " " + indexOfLevelList);

            // Places the item by its index in the list; the offsets are negated so items run
            // downward from the top.
            float position = UIExtension.GetItemPosition(sections, i, -startPosition, -itemHeight, -spacingBottom);
            itemObj.transform.SetAnchoredPosition3D_Y(position);
        }
        //设置滚动列表，总高度
        float totalHeight = startPosition + itemHeight * sections.Count + (sections.Count - 1) * spacingBottom;
        group.transform.SetHeight(totalHeight);
        // Fireworks start only after the enter animation has finished.
        StartCoroutine(PlayItemAnimation(false, () => {
            StartCoroutine(PlayFire());
        }));
    }


    /// <summary>
    /// Reapplies only the lock, mask and price state to the existing items, without rebuilding
    /// them. isExtend is false when the group has no active toggle.
    /// </summary>
    private void refreshUI() {
        IEnumerable<Toggle> toggles = this.toggleGroup.ActiveToggles();
        var isExtend = toggles.Select(toggle => toggle.name != "ToggleStandard").FirstOrDefault();

        List<ResponseSection> sections = !isExtend ? GameConfig.GetNormalSections(LevelManager.gameType) : GameConfig.GetExtendSections(LevelManager.gameType);
        sections.ForEach(item => {
            var itemObj = caches.Find(c => c.name == item.Id.ToString());
            var unlockObj = itemObj.transform.Find("unlock");
            if (IsTempGameUnlock) {
                itemObj.transform.Find("mask").gameObject.SetActive(false);
                itemObj.transform.Find("lock").gameObject.SetActive(false);
                unlockObj.gameObject.SetActive(true);
            } else if (item.NeedUnlock && GameLockData.Instance.IsLock(LevelManager.gameType, item.Id, false)) {
                var lockObj = itemObj.transform.Find("lock").gameObject;
                lockObj.SetActive(true);
                // Temp-unlocked sections get the open lock and no mask; the others get the closed
                // lock and the mask. Both keep the price visible.
                if (GameData.GetTempSectionUnlockData().IsUnlock(item.Id + string.Empty)) {
                    lockObj.GetComponent<Image>().sprite = unlockImage;
                    itemObj.transform.Find("mask").gameObject.SetActive(false);
                    unlockObj.gameObject.SetActive(true);
                } else {
                    lockObj.GetComponent<Image>().sprite = lockImage;
                    itemObj.transform.Find("mask").gameObject.SetActive(true);
                    unlockObj.gameObject.SetActive(true);
                }
            } else {
                itemObj.transform.Find("mask").gameObject.SetActive(false);
                itemObj.transform.Find("lock").gameObject.SetActive(false);
                unlockObj.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Runs only for a newly completed section: two particle bursts 0.3 s apart, each with the
    /// firework sound, then the badge's AchStar animation after another 0.3 s.
    /// </summary>
    IEnumerator PlayFire() {
        if (mContext.newAchSectionId != -1) {
            p1.gameObject.SetActive(true);
            p1.Play();
            AudioManager.PlayOneShot(eAudioId.firework);
            yield return new WaitForSeconds(0.3f);
            p2.gameObject.SetActive(true);
            p2.Play();
            AudioManager.PlayOneShot(eAudioId.firework);
            yield return new WaitForSeconds(0.3f);
            var item = caches.Find(s => s.name == mContext.newAchSectionId.ToString());
            if (item) {
                item.transform.Find("imgBadge").GetComponent<Animator>().Play("AchStar", -1, 0f);
            }
            // Reset so a later rebuild shows the badge normally and does not celebrate the section
            // again.
            mContext.newAchSectionId = -1;
        }
    }



    /// <summary>
    /// Checks run in this order: a temp-locked game allows only the first section, and a section
    /// still locked without a temp unlock opens the section unlock screen. Any other section is
    /// played.
    /// </summary>
    private void onItemClick(int index, ResponseSection section) {
        var selectId = section.Id;
        var isGameUnlock = GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());
        //如果关卡关闭,只能选择第一组
        if (isGameUnlock && index != 0) {
            Singleton<ContextManager>.Instance.Push(new UnLockGameContext(true));
            return;
        } else if (section.NeedUnlock && GameLockData.Instance.IsLock(LevelManager.gameType, selectId, false) && !GameData.GetTempSectionUnlockData().IsUnlock(selectId + string.Empty)) {
            Singleton<ContextManager>.Instance.Push(new UnLockSectionContext(selectId, isTempUnlock: false));
            return;
        }

        // Removes every item's click handler so a second tap cannot start another exit while the
        // animation runs.
        caches.ForEach(g => g.GetComponent<Button>().onClick.RemoveAllListeners());
        LevelManager.currentSection = selectId;
        // Once the items have animated out, this view is popped and the next screen is pushed.
        StartCoroutine(PlayItemAnimation(true, () => {
            Singleton<ContextManager>.Instance.Pop(UIType.SectionSelectView, true);
            var progressIndex = LevelManager.getProgress(LevelManager.currentSection);
            // A finished section, whose progress has reached its level count, opens the level
            // list; otherwise play resumes at the first unfinished level.
            if (progressIndex >= section.Count) {
                Singleton<ContextManager>.Instance.Push(new LevelSelectContext());
            } else {
                LevelManager.playGame(LevelManager.gameType, LevelManager.currentSection, progressIndex);
            }
        }));
    }

    /// <summary>
    /// Plays the view's and the items' exit animations, then, after the length of the view's OnExit
    /// clip, replaces this view with the home screen.
    /// </summary>
    public void OnBackClicked() {
        PlayAnimation("OnExit");
        StartCoroutine(PlayItemAnimation(true));
        Timer.Register(GetAnimationStateLenght("OnExit"), () => {
            Singleton<ContextManager>.Instance.Pop(UIType.SectionSelectView, true);
            Singleton<ContextManager>.Instance.Push(new HomeContext());
        });
    }

    /// <summary>
    /// Activates each cached item and restarts the named animation on it, with item i waiting a
    /// further i times the interval. On enter with a new achievement, it first scrolls so that
    /// section is in view.
    /// </summary>
    IEnumerator PlayItemAnimation(bool isExit = false, System.Action callback = null) {
        string animationName = isExit ? "OnExit" : "OnEnter";
        var lastWaitTime = 0f;
        var totalTime = 0f;
        if (!isExit && mContext.newAchSectionId != -1) {
            var sections = LevelManager.getSectionList();
            var index = sections.FindIndex(s => s.Id == mContext.newAchSectionId);
            // Scroll fraction measured from the top: section index 2 of 10 gives 0.8, and the last
            // section scrolls to the bottom, 0.
            var verticalNormalizedPosition = index + 1 != sections.Count ? 1 - index / (float)sections.Count : 0f;
            scrollRect.verticalNormalizedPosition = verticalNormalizedPosition;
        }
        for (int i = 0; i < caches.Count; i++) {
            var item = caches[i];
            lastWaitTime = i * itemAnimationIntervalTime;
            // totalTime sums the staggered waits; for example, 4 items at 0.01 give 0 + 0.01 +
            // 0.02 + 0.03 = 0.06.
            totalTime += lastWaitTime;
            yield return new WaitForSeconds(lastWaitTime);
            item.SetActive(true);
            item.GetComponent<Animator>().Play(animationName, -1, 0f);
        }
        if (callback != null) {
            // The callback runs once the clip length has passed since the items began; the stagger
            // already waited is subtracted, and the wait uses real time.
            yield return new WaitForSecondsRealtime(GetAnimationStateLenght(animationName) - totalTime);
            callback();
        }
        yield return 0;
    }

    /// <summary>
    /// Destroys all spawned items and empties the list, which lets the next OnEnter build again.
    /// </summary>
    void Clear() {
        foreach (var obj in caches) {
            GameObject.Destroy(obj);
        }
        caches.Clear();
    }

    //解锁关卡界面
    void OnUnLockSection(HUIEvent hUIEvent) {
        // An unlock event ends the temp game lock for this view, then the item state is refreshed
        // in place.
        IsTempGameUnlock = false;
        refreshUI();

    }

    /// <summary>
    /// 获取当前类别启用ExtChapter的key
    /// </summary>
    /// <returns></returns>
    string extSectionFlagKey() {
        // The HPrefs key includes the game type, so each type has its own new-tab flag.
        return "ExtSectionFlag-" + LevelManager.gameType;
    }

    void setExtSectionFlag(bool value) {
        HPrefs.SetValue(extSectionFlagKey(), value);
    }

    bool getExtSectionFlag() {
        // The new marker shows only while extended sections exist and their tab has never been
        // opened for this game type.
        return GameConfig.HasExtendSections(LevelManager.gameType) && !HPrefs.GetValue<bool>(extSectionFlagKey());
    }

    private void InitNewFlag() {
        var isShowNewFlag = getExtSectionFlag();
        imgFlagNew.gameObject.SetActive(isShowNewFlag);
    }
}
