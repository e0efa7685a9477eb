using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's in-game views: the game HUD, the pause menu, the level result and the shop (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void GameViews()
        {
            // The HUD's own coin counter, hint animation and honor button (one icon per honor tier,
            // showing the last honor so a rise can be animated): its children, not Home's. Hint, reset
            // and undo sit in the row of action buttons that a guide level hides; undo shows once the
            // game enables it. Its enter clip runs while the game's scene loads, so what it opens at
            // the end finds the game's scene active. Its mission and honor buttons are the HUD's own.
            Host.Prefabs["View/GameView"] = go =>
            {
                GameView view = go.AddComponent<GameView>();
                go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
                {
                    animationClips = new[] { new AnimationClip { name = "OnEnter", length = 0.3f } },
                };
                Set(view, "goldInfoUI", ViewChild<GoldInfoUI>(go, "goldInfoUI"));
                Set(view, "hintAnimController", ViewChild<HintAnimController>(go, "hintAnimController"));
                GameObject buttons = ViewChild<RectTransform>(go, "buttons").gameObject;
                Set(view, "buttons", buttons);
                Set(view, "btnHint", ViewChild<Button>(buttons, "btnHint"));
                Set(view, "btnReset", ViewChild<Button>(buttons, "btnReset"));
                Button undo = ViewChild<Button>(buttons, "btnUndo");
                Set(view, "btnUndo", undo);
                Set(view, "goUndoButton", undo.gameObject);
                HonorButton honor = ViewChild<HonorButton>(go, "honorButton");
                honor.isGameView = true;
                honor.honorIcons = Sprites("Honor/honor", HonorManager.getHonorLevels().Count);
                Set(view, "honorButton", honor);
                Set(view, "btnHonor", Bind(honor, honor.onHonorClicked, "honorBtn"));
                MissionButton mission = ViewChild<MissionButton>(go, "btnMission");
                Set(view, "btnMission", Bind(mission, mission.onMissionClicked, "missionBtn"));
                Bind(view, view.OnBtnAskClicked);
            };
            Host.Prefabs["View/PauseView"] = go =>
            {
                PauseView view = go.AddComponent<PauseView>();
                Bind(view, view.OnToggleSoundValueChanged, "soundToggle");
                Bind(view, view.OnBtnResumeClicked);
                Bind(view, view.OnBtnCloseClicked);
                Bind(view, view.OnBtnHome);
                Bind(view, view.OnBtnLevelSelectClicked);
                Bind(view, view.OnSectionSelect);
                Bind(view, view.OnAskFriends);
            };
            // The result screen; the level-up reward's OK collects the coins as no-thanks does, and its
            // video button is the child btnVideo that the view looks up.
            Host.Prefabs["View/LevelSettleMentView"] = go =>
            {
                LevelSettleMentView view = go.AddComponent<LevelSettleMentView>();
                Set(view, "goldInfoUI", ViewChild<GoldInfoUI>(go, "goldInfoUI"));
                Bind(view, view.OnBtnNextClicked, "nextBtn");
                Bind(view, view.OnBtnCloseClicked, "closeBtn");
                Bind(view, view.OnBtnShareClicked, "shareBtn");
                Bind(view, view.OnBtnAddClicked, "buttonAdd");
                Bind(view, view.OnNoThanksClicked, "btnNoThanks");
                Bind(view, view.OnNoThanksClicked, "btnOk");
                Bind(view, view.OnBtnCoinClicked);
                Bind(Part<RectTransform>(view, "btnWatchVideo"), view.OnBtnWatchVideoClicked, "btnVideo");
            };
            // The coin packs' pictures, taken in turn.
            Host.Prefabs["View/ShopView"] = go =>
            {
                go.AddComponent<ShopView>().shopSprites = Sprites("Shop/shop_item", 3);
            };
        }
    }
}
