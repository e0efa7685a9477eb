using UnityEngine;

namespace Start
{
    /// <summary>The scene table's views that settings, the section list, the pause menu and a level open
    /// over themselves: their lists' item prefabs, pictures and bound buttons (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Dialogs()
        {
            Host.Prefabs["View/LanguageSettingView"] = go =>
            {
                LanguageSettingView view = go.AddComponent<LanguageSettingView>();
                view.languageItem = Resources.Load<GameObject>("View/LanguageItem");
                Bind(view, view.OnBtnBackClicked);
            };
            Host.Prefabs["View/LevelSelectView"] = go =>
            {
                LevelSelectView view = go.AddComponent<LevelSelectView>();
                view.levelItem = Resources.Load<GameObject>("View/LevelItem");
                Bind(view, view.OnBtnBackClicked);
            };
            Host.Prefabs["View/HavingFunView"] = go =>
            {
                HavingFunView view = go.AddComponent<HavingFunView>();
                Bind(view, view.OnBtnRateusClicked);
                Bind(view, view.OnBtnLaterClicked);
            };
            Host.Prefabs["View/DiscountView"] = go =>
            {
                DiscountView view = go.AddComponent<DiscountView>();
                Bind(view, view.OnBtnBuyClicked);
                Bind(view, view.OnBtnCloseClicked);
            };
            Host.Prefabs["View/FreeHintView"] = go =>
            {
                FreeHintView view = go.AddComponent<FreeHintView>();
                Bind(view, view.OnBtnHintClicked);
            };
            // One blank rules picture per Blendoku level type number (Blendoku.GameType, 1 to 4).
            Host.Prefabs["View/BlendokuGuideView"] = go =>
            {
                BlendokuGuideView view = go.AddComponent<BlendokuGuideView>();
                view.guideSprites = Sprites("Blendoku/guide", 5);
                Bind(view, view.OnBtnCloseClicked);
            };
        }
    }
}
