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
            Host.Prefabs["View/HomeView"] = go =>
            {
                go.AddComponent<HomeView>().gamePrefab = ItemPrefab("View/HomeGameItem", "contComming");
                ViewChild<HonorButton>(go, "btnHonor").honorIcons = Sprites("Honor/honor", HonorManager.getHonorLevels().Count);
                ViewChild<MissionButton>(go, "btnMission");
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
