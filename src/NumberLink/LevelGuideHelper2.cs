/*
 * Two-step guide for the second tutorial level. InitLevelGuide pre-draws a double line from cell
 * index 2 to 12 and a single one from 22 to 12, then locks cells 2, 12, 17 and 22. Step one shows
 * a tap on cell 7 until cell 2's remaining count is 0; step two swaps the locks to cells 2 and 7
 * and drags the hand from 12 to 22 until cell 22 reaches 0. Each ShowLevelGuide call shows the
 * first unfinished step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace NumberLink
{
    public class LevelGuideHelper2 : BaseLevelGuideHelper
    {
         /// <summary>
         /// 0 before any step, then 1 or 2 for the step whose animation is running, so repeated
         /// calls do not restart it.
         /// </summary>
         private int guideType;

        public LevelGuideHelper2(NumberLinkGame game, GuideHand guideHand) : base(game, guideHand)
        {
        }

        public override void InitLevelGuide()
        {
            AddGuideLine();
            AddLockPoints();
        }

        public override void AddGuideLine()
        {
            Point startPoint = numberLinkGame.IndexToPoint(2);
            Point endPoint = numberLinkGame.IndexToPoint(12);
            // Added twice so cells 2 and 12 are joined by two lines.
            numberLinkGame.AddLineSafety(startPoint, endPoint);
            numberLinkGame.AddLineSafety(startPoint, endPoint);
            Point startPoint2 = numberLinkGame.IndexToPoint(22);
            numberLinkGame.AddLineSafety(startPoint2, endPoint);
        }

        private void AddLockPoints()
        {
            int[] indexs = new int[] { 2, 12, 17, 22 };
            for (int i = 0; i < indexs.Length; i++)
            {
                numberLinkGame.AddLockPoint(numberLinkGame.IndexToPoint(indexs[i]));
            }
        }

        public override void ShowLevelGuide(float delay)
        {
            if (!IsGuide1Done())
            {
                ShowGuide1(delay);
                return;
            }
            if (!IsGuide2Done())
            {
                ShowGuide2(delay);
                return;
            }
            guideHand.StopGuideAnim();
        }

        private bool IsGuide1Done()
        {
            Point point = numberLinkGame.IndexToPoint(2);
            int value = numberLinkGame.GetPointItemValue(point);
            return value == 0;
        }

        private void ShowGuide1(float delay)
        {
            if (guideType == 1)
            {
                return;
            }
            Point point = numberLinkGame.IndexToPoint(7);
            Vector3 position = numberLinkGame.PointPosition(point);
            guideHand.StartTapAnimCoroutine(position, 1.5f, delay);
            guideType = 1;
        }

        /// <summary>
        /// Cell 22 reaching a remaining count of 0 ends step two.
        /// </summary>
        private bool IsGuide2Done()
        {
            Point point = numberLinkGame.IndexToPoint(22);
            int value = numberLinkGame.GetPointItemValue(point);
            return value == 0;
        }

        private void ShowGuide2(float delay)
        {
            if (guideType == 2)
            {
                return;
            }
            // Stops the tap animation and replaces step one's locks before the drag animation
            // starts.
            guideHand.StopGuideAnim();
            numberLinkGame.ClearLockPoints();
            int[] indexs = new int[] { 2, 7 };
            for (int i = 0; i < indexs.Length; i++)
            {
                numberLinkGame.AddLockPoint(numberLinkGame.IndexToPoint(indexs[i]));
            }
            Point point = numberLinkGame.IndexToPoint(12);
            Vector3 position1 = numberLinkGame.PointPosition(point);
            Point point2 = numberLinkGame.IndexToPoint(22);
            Vector3 position2 = numberLinkGame.PointPosition(point2);

            Vector3[] positions = new Vector3[] { position1, position2 };
            guideHand.StartMoveAnimCoroutine(positions, 0.5f, delay);
            guideType = 2;
        }
    }
}
