using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's Home views: what their prefabs hold that no code looks up (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Views()
        {
            // Home's game item (its "Coming soon" panel hidden until the code shows it), honor button (one
            // icon per honor tier) and missions button, which the player taps.
            // Its level, coin and experience header is PlayerInfoUI's: the same objects.
            Host.Prefabs["View/HomeView"] = go =>
            {
                HomeView home = go.AddComponent<HomeView>();
                home.gamePrefab = ItemPrefab("View/HomeGameItem", "contComming");
                HonorButton honor = ViewChild<HonorButton>(go, "btnHonor");
                honor.honorIcons = Sprites("Honor/honor", HonorManager.getHonorLevels().Count);
                Bind(honor, honor.onHonorClicked, "honorBtn");
                MissionButton mission = ViewChild<MissionButton>(go, "btnMission");
                Bind(mission, mission.onMissionClicked, "missionBtn");
                home.playerInfoUI = ViewChild<PlayerInfoUI>(go, "playerInfoUI");
                Set(home, "sliderPlayerExp", Part<Slider>(home.playerInfoUI, "sliderPlayerExp"));
                Set(home, "txtLevel", Part<Text>(home.playerInfoUI, "txtLevel"));
                Set(home, "txtCoin", Part<Text>(home.playerInfoUI, "txtCoin"));
                Bind(home, home.OnBtnSettingClicked);
                Bind(home, home.OnBtnGoldClicked);
                Bind(home, home.OnBtnPlayerExpClicked);
                Bind(home, home.OnBtnTimeRewardClicked);
                Bind(home, home.OnBtnEmailClicked);
                Bind(home, home.OnBtnFackbookClicked);
                Bind(home, home.onMissionClicked);
                home.lastPlayOnHome = ViewChild<LastPlayOnHome>(go, "lastPlayOnHome");
                Bind(home.lastPlayOnHome, home.OnLastPlayContinueClick);
                Bind(home.lastPlayOnHome, home.OnLastPlayCloseClick);
            };
            // The section list's item (its lock hidden until the code shows it) and tabs: the view takes the
            // tab named ToggleStandard for the normal sections.
            Host.Prefabs["View/SectionSelectView"] = go =>
            {
                SectionSelectView view = go.AddComponent<SectionSelectView>();
                view.sectionPrefab = ItemPrefab("View/SectionItem", "lock");
                ToggleGroup tabs = ViewChild<ToggleGroup>(go, "toggleGroup");
                Toggle normal = ViewChild<Toggle>(tabs.gameObject, "ToggleStandard");
                Toggle extend = ViewChild<Toggle>(tabs.gameObject, "ToggleExtend");
                normal.group = tabs;
                extend.group = tabs;
                Set(view, "toggleGroup", tabs);
                Set(view, "toggleNormal", normal);
                Set(view, "toggleExtend", extend);
                Bind(view, view.onToggleValueChanged, "toggleNormal");
                Bind(view, view.onToggleValueChanged, "toggleExtend");
                Bind(view, view.OnBackClicked);
            };
            // The honor screen: an icon and a gray icon per tier, a flag and a gray flag per three tiers.
            Host.Prefabs["View/HonorView"] = go =>
            {
                HonorView view = go.AddComponent<HonorView>();
                int tiers = HonorManager.getHonorLevels().Count;
                view.honorIcons = Sprites("Honor/honor", tiers);
                view.honorGrayIcons = Sprites("Honor/honorGray", tiers);
                view.honorFlags = Sprites("Honor/flag", (tiers + 2) / 3);
                view.honorFlagsGray = Sprites("Honor/flagGray", (tiers + 2) / 3);
                Bind(view, view.UIPopSelf);
            };
            Host.Prefabs["View/PlayerLevelView"] = go =>
            {
                PlayerLevelView view = go.AddComponent<PlayerLevelView>();
                Bind(view, view.UIPopSelf);
            };
            Host.Prefabs["View/SettingView"] = go =>
            {
                SettingView view = go.AddComponent<SettingView>();
                Bind(view, view.OnSoundToggleChanged, "toggleSound");
                Bind(view, view.OnNotificationToggleChanged, "toggleNotification");
                Bind(view, view.OnNightModeToggleChanged, "toggleNightMode");
                Bind(view, view.OnBtnBackClicked);
                Bind(view, view.OnBtnLanguageClicked);
                Bind(view, view.OnBtnRateusClicked);
                Bind(view, view.OnBtnSendFeedbackClicked);
                Bind(view, view.OnLikeFacebookFanPageClicked);
                Bind(view, view.OnBtnInviteFriendClicked);
                Bind(view, view.OnBtnCopyClicked);
                // The four hidden corners whose taps, in the right order, open the test screen.
                for (int corner = 0; corner < 4; corner++)
                {
                    int order = corner;
                    ViewChild<Button>(go, "test" + order).onClick.AddListener(() => view.onOpenTest(order));
                }
            };
            Host.Prefabs["View/TestInfoView"] = go =>
            {
                TestInfoView view = go.AddComponent<TestInfoView>();
                Part<Toggle>(view, "log").onValueChanged.AddListener(on => view.onToggleChanged());
                Bind(view, view.UIPopSelf);
            };
            Host.Prefabs["View/RateusView"] = go =>
            {
                RateusView view = go.AddComponent<RateusView>();
                Bind(view, view.OnBtnRateusClicked);
                Bind(view, view.OnBtnCloseClicked);
            };
            Host.Prefabs["View/UserSuggestionView"] = go =>
            {
                UserSuggestionView view = go.AddComponent<UserSuggestionView>();
                Bind(view, view.onSubmitClicked);
            };
            // The missions view, its close button and its rows, which share the view's coin counter: the
            // daily missions, the tiered ones and one unlock mission per game that starts locked. Each
            // row's claim and go-now buttons call that row's own handlers.
            Host.Prefabs["View/MissionView"] = go =>
            {
                MissionView view = go.AddComponent<MissionView>();
                Bind(view, view.OnBtnCloseClicked);
                GoldInfoUI gold = ViewChild<GoldInfoUI>(go, "goldInfoUI");
                Text goldText = ViewChild<Text>(gold.gameObject, "txtGold");
                var rows = new System.Collections.Generic.List<MissionItemDailyBase>
                {
                    ViewChild<MissionItemDailyGameTime>(go, "DailyGameTime"),
                    ViewChild<MissionItemDailyHint>(go, "DailyHint"),
                    ViewChild<MissionItemDailyVideo>(go, "DailyVideo"),
                    ViewChild<MissionItemDailyLevelComplete>(go, "DailyLevelComplete"),
                    ViewChild<MissionItemLevelComplete>(go, "LevelComplete"),
                    ViewChild<MissionItemLevelUp>(go, "LevelUp"),
                };
                foreach (GameType type in new[] { GameType.NUMBERLINK, GameType.UNROLLBALL, GameType.BLENDOKU, GameType.PLUMBER, GameType.KAMI })
                {
                    MissionItemUnlock row = ViewChild<MissionItemUnlock>(go, "Unlock" + type);
                    row.gameName = type;
                    rows.Add(row);
                }
                foreach (MissionItemDailyBase row in rows)
                {
                    row.goldInfoUI = gold;
                    row.goldText = goldText;
                    // The buttons sit in the action panel; the finished panel starts hidden.
                    Part<RectTransform>(row, "panelAction");
                    Part<RectTransform>(row, "panelFinish").gameObject.SetActive(false);
                    row.claim = ViewChild<Button>(row.panelAction, "claim");
                    row.goNow = ViewChild<Button>(row.panelAction, "goNow");
                    Bind(row, Handler(row, "onClaimClicked"), "claim");
                    Bind(row, Handler(row, "onGoNowClicked"), "goNow");
                }
                // Each row class declares handlers of its own (not overrides), so the row's are found by name.
                UnityEngine.Events.UnityAction Handler(MissionItemDailyBase row, string name)
                {
                    return (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), row, name);
                }
            };
            // The coin fly: each amount's panel holds its coins; its gold tab has its own counter.
            Host.Prefabs["Prefabs/FlyPanel"] = FlyPanel;
            Host.Prefabs["Prefabs/FlyLevelsPanel"] = FlyPanel;
        }

        static void FlyPanel(GameObject go)
        {
            FlyPanelController fly = go.AddComponent<FlyPanelController>();
            GameObject[] panels = new GameObject[3];
            for (int level = 0; level < panels.Length; level++)
            {
                panels[level] = new GameObject("panelLevel" + (level + 1), typeof(RectTransform));
                panels[level].transform.SetParent(go.transform, false);
                for (int i = 0; i < 5 * (level + 1); i++)
                    new GameObject("coin", typeof(RectTransform), typeof(Image)).transform.SetParent(panels[level].transform, false);
            }
            fly.panelLevel1 = panels[0];
            fly.panelLevel2 = panels[1];
            fly.panelLevel3 = panels[2];
            Set(fly, "goldInfoUI", ViewChild<GoldInfoUI>(go, "goldInfoUI"));
        }

        /// <summary>A list item's prefab with the child at hidden (its other children are made as looked up).</summary>
        static GameObject ItemPrefab(string path, string hidden)
        {
            GameObject item = Resources.Load<GameObject>(path);
            item.transform.Find(hidden).gameObject.SetActive(false);
            return item;
        }

        /// <summary>Blank sprites named path0, path1, ...</summary>
        static Sprite[] Sprites(string path, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(path + i);
            return sprites;
        }

        /// <summary>A new child of a prefab holding component T.</summary>
        static T ViewChild<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }
    }
}
