/*
 * Defines the fixed set of view types as static readonly instances, each built from a path string
 * and a camera type. The constructor derives the short name from the path and builds a canvas
 * config from the camera type, and none of the properties can be set from outside. UIType does not
 * override equality, so code holding one of these instances compares it by reference.
 */
namespace Pelvavik
{
    /// <summary>
    /// One instance per view type: the prefab path under Resources, which also names the view
    /// class (the last path segment), and the canvas settings.
    /// </summary>
    public class UIType
    {
        public string Path { get; private set; }

        /// <summary>
        /// Set only in the constructor, from the text after the path's last slash.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Each UIType gets its own CanvansConfig instance, created from the camera type passed to
        /// the constructor.
        /// </summary>
        public CanvansConfig canvansConfig { get; private set; }

        /// <summary>
        /// The path must not be null, because Substring and LastIndexOf are called on it.
        /// </summary>
        public UIType(string path, CameraType cameraType)
        {
            Path = path;
            // For "View/GameView" LastIndexOf returns 4, so Substring(5) gives "GameView". A path
            // without a slash gets -1 + 1 = 0, so the name is the whole path.
            Name = path.Substring(path.LastIndexOf('/') + 1);
            // The camera type is not kept on UIType itself, only inside the config.
            canvansConfig = new CanvansConfig(cameraType);
        }

        /// <summary>
        /// Each view type is one shared instance, made once when the class is initialised. Some
        /// entries are built with FULL and others with POPUP, and that choice flows only into the
        /// canvas config.
        /// </summary>
        public static readonly UIType GameView = new UIType("View/GameView", CameraType.FULL);
        public static readonly UIType HomeView = new UIType("View/HomeView", CameraType.FULL);
        public static readonly UIType HonorView = new UIType("View/HonorView", CameraType.FULL);
        public static readonly UIType LanguageSettingView = new UIType("View/LanguageSettingView", CameraType.FULL);
        public static readonly UIType LevelSettleMentView = new UIType("View/LevelSettleMentView", CameraType.FULL);
        /// <summary>
        /// Each entry's path must end in the same text as the view's name, because Name is taken
        /// from that last segment.
        /// </summary>
        public static readonly UIType MissionPropAnimView = new UIType("View/MissionPropAnimView", CameraType.POPUP);
        public static readonly UIType MissionView = new UIType("View/MissionView", CameraType.FULL);
        public static readonly UIType NewPlayerRewardsView = new UIType("View/NewPlayerRewardsView", CameraType.POPUP);
        public static readonly UIType OnestrokeUserGuideView = new UIType("View/OnestrokeUserGuideView", CameraType.POPUP);
        public static readonly UIType PauseView = new UIType("View/PauseView", CameraType.POPUP);
        public static readonly UIType PlayerLevelView = new UIType("View/PlayerLevelView", CameraType.POPUP);
        public static readonly UIType RateusView = new UIType("View/RateusView", CameraType.POPUP);
        public static readonly UIType SceneLoadingView = new UIType("View/SceneLoadingView", CameraType.POPUP);
        public static readonly UIType SectionSelectView = new UIType("View/SectionSelectView", CameraType.FULL);
        public static readonly UIType SettingView = new UIType("View/SettingView", CameraType.FULL);
        public static readonly UIType ShopLoadingView = new UIType("View/ShopLoadingView", CameraType.POPUP);
        public static readonly UIType ShopMessageView = new UIType("View/ShopMessageView", CameraType.POPUP);
        public static readonly UIType ShopView = new UIType("View/ShopView", CameraType.FULL);
        public static readonly UIType SlotView = new UIType("View/SlotView", CameraType.FULL);
        public static readonly UIType SolvingView = new UIType("View/SolvingView", CameraType.POPUP);
        public static readonly UIType SudokuTipView = new UIType("View/SudokuTipView", CameraType.POPUP);
        public static readonly UIType TestInfoView = new UIType("View/TestInfoView", CameraType.POPUP);
        public static readonly UIType UnLockGameView = new UIType("View/UnLockGameView", CameraType.POPUP);
        public static readonly UIType UnLockNewGameView = new UIType("View/UnLockNewGameView", CameraType.POPUP);
        public static readonly UIType UnLockSectionView = new UIType("View/UnLockSectionView", CameraType.POPUP);
        public static readonly UIType UserSuggestionView = new UIType("View/UserSuggestionView", CameraType.POPUP);
        public static readonly UIType VideoADPromoView = new UIType("View/VideoADPromoView", CameraType.POPUP);
        public static readonly UIType VideoLoadingView = new UIType("View/VideoLoadingView", CameraType.POPUP);
        public static readonly UIType BlendokuGuideView = new UIType("View/BlendokuGuideView", CameraType.POPUP);
        public static readonly UIType DiscountView = new UIType("View/DiscountView", CameraType.POPUP);
        public static readonly UIType FaceboolFollowView = new UIType("View/FaceboolFollowView", CameraType.POPUP);
        public static readonly UIType FreeHintView = new UIType("View/FreeHintView", CameraType.POPUP);
        public static readonly UIType HavingFunView = new UIType("View/HavingFunView", CameraType.POPUP);
        public static readonly UIType LevelSelectView = new UIType("View/LevelSelectView", CameraType.FULL);
        public static readonly UIType NewFeaturesView = new UIType("View/NewFeaturesView", CameraType.POPUP);
        public static readonly UIType CompensationCoinView = new UIType("View/CompensationCoinView", CameraType.POPUP);
        /// <summary>
        /// A new view type needs a new line here with its own path and camera type.
        /// </summary>
        public static readonly UIType CompensationNoAdsView = new UIType("View/CompensationNoAdsView", CameraType.POPUP);
    }
}
