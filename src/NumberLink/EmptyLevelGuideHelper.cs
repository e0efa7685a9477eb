/*
 * Fulfils the guide-helper contract with methods that only log an error and change nothing, so any
 * call on this helper reports an unexpected guide request for the level.
 */
using UnityEngine;

namespace NumberLink
{
    public class EmptyLevelGuideHelper : BaseLevelGuideHelper
    {
        public EmptyLevelGuideHelper(NumberLinkGame game, GuideHand guideHand) : base(game, guideHand)
        {
        }

        public override void InitLevelGuide()
        {
            LogUtil.LogError("Unexcepted guide level for number link");
        }

        public override void AddGuideLine()
        {
            LogUtil.LogError("Unexcepted guide level for number link");
        }

        public override void ShowLevelGuide(float delay)
        {
            LogUtil.LogError("Unexcepted guide level for number link");
        }
    }
}
