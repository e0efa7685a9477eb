/*
 * Guide for the first tutorial level: a hand moves from cell index 1 to index 7 until cell 1's
 * remaining count reaches 0, then the animation stops. isAnimRunning keeps repeated ShowLevelGuide
 * calls from restarting the animation.
 */
using UnityEngine;

namespace NumberLink
{
    public class LevelGuideHelper1 : BaseLevelGuideHelper
    {
        private bool isAnimRunning;

        public LevelGuideHelper1(NumberLinkGame game, GuideHand guideHand): base(game, guideHand)
        {
        }

        public override void InitLevelGuide()
        {
        }

        public override void AddGuideLine()
        {
        }

        public override void ShowLevelGuide(float delay)
        {
            // Checked before isAnimRunning, so the hand stops even while its animation runs.
            if (IsGuideDone())
            {
                guideHand.StopGuideAnim();
                isAnimRunning = false;
                return;
            }
            if(isAnimRunning)
            {
                return;
            }
            Point startPoint = numberLinkGame.IndexToPoint(1);
            Point endPoint = numberLinkGame.IndexToPoint(7);
            Vector3 position1 = numberLinkGame.PointPosition(startPoint);
            Vector3 position2 = numberLinkGame.PointPosition(endPoint);
            Vector3[] positions = new Vector3[] { position1, position2 };
            guideHand.StartMoveAnimCoroutine(positions, 0.5f, delay);
            isAnimRunning = true;
        }

        /// <summary>
        /// A remaining value of 0 at cell index 1 means all its lines are drawn.
        /// </summary>
        private bool IsGuideDone()
        {
            Point point = numberLinkGame.IndexToPoint(1);
            int value = numberLinkGame.GetPointItemValue(point);
            return value == 0;
        }
    }
}
