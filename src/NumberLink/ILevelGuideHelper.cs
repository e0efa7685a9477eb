namespace NumberLink
{
    /// <summary>
    /// Tutorial of one guide level, driven by NumberLinkGameController.
    /// </summary>
    public interface ILevelGuideHelper
    {
        /// <summary>
        /// Draws the lines the guide starts with; run again after a reset.
        /// </summary>
        void AddGuideLine();

        void InitLevelGuide();

        /// <summary>
        /// Shows the hand for the current step after delay seconds.
        /// </summary>
        void ShowLevelGuide(float delay);
    }
}
