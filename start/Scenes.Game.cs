using UnityEngine;

namespace Start
{
    /// <summary>The scene table's in-game views: the game HUD, the level result and the shop (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void GameViews()
        {
            // The HUD's own coin counter, hint animation and honor button (one icon per honor tier,
            // showing the last honor so a rise can be animated): its children, not Home's.
            Host.Prefabs["View/GameView"] = go =>
            {
                GameView view = go.AddComponent<GameView>();
                Set(view, "goldInfoUI", ViewChild<GoldInfoUI>(go, "goldInfoUI"));
                Set(view, "hintAnimController", ViewChild<HintAnimController>(go, "hintAnimController"));
                HonorButton honor = ViewChild<HonorButton>(go, "honorButton");
                honor.isGameView = true;
                honor.honorIcons = Sprites("Honor/honor", HonorManager.getHonorLevels().Count);
                Set(view, "honorButton", honor);
            };
            Host.Prefabs["View/LevelSettleMentView"] = go =>
            {
                LevelSettleMentView view = go.AddComponent<LevelSettleMentView>();
                Set(view, "goldInfoUI", ViewChild<GoldInfoUI>(go, "goldInfoUI"));
                Bind(view, view.OnBtnNextClicked, "nextBtn");
            };
            // The coin packs' pictures, taken in turn.
            Host.Prefabs["View/ShopView"] = go =>
            {
                go.AddComponent<ShopView>().shopSprites = Sprites("Shop/shop_item", 3);
            };
        }
    }
}
