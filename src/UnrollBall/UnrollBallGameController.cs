/*
 * Connects the game to the HUD and the level flow, and runs the tutorial. Awake registers the
 * hint, reset and skip listeners and publishes a static instance, and OnDestroy removes both.
 * Start subscribes to the game's success, animation-end and hint-removed actions, then loads a
 * level. In the guide level every cell is invisibly locked except a source and target pair, and a
 * hand animation points between them. After each mouse release, the next step is chosen by whether
 * the target cells hold items.
 */
using UnityEngine;

namespace UnrollBall
{
    public class UnrollBallGameController : MonoBehaviour
    {
        public UnrollBallGame game;

        public GameObject handPrefab;

        /// <summary>
        /// Lets the static RefreshLevelData reach the live controller; it is null when no
        /// controller exists.
        /// </summary>
        private static UnrollBallGameController instance;

        private bool showGuide = false;

        private GameObject handObj;

        private GuideHand guideHand;

        /// <summary>
        /// Guide step currently animated, 0 for none. It stops repeated releases from restarting
        /// the same animation.
        /// </summary>
        private int guideType = 0;

        private void Awake()
        {
            instance = this;

            HUIEventHelper.AddHintListener(LevelHint);
            HUIEventHelper.AddResetListener(ResetLevel);
            HUIEventHelper.AddSkipGuideListener(SkipGuide);
        }

        // Use this for initialization
        void Start()
        {
            game.successAnimEndAction += OnGameSuccessAnimEnd;
            game.successAction += OnGameSuccess;
            game.hintRemoveAction += OnGameHintRemoved;

            InitLevel();
        }

        private void OnDestroy()
        {
            instance = null;

            HUIEventHelper.RemoveHintListener(LevelHint);
            HUIEventHelper.RemoveResetListener(ResetLevel);
            HUIEventHelper.RemoveSkipGuideListener(SkipGuide);

        }

        private void Update()
        {
            // Checked on each release. SwapPointValue updates itemObjectArray as soon as a move
            // starts, so the step check sees the new layout at once; the delay is only passed on
            // to the hand animation.
            if (showGuide)
            {
                if (Input.GetMouseButtonDown(0))
                {

                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ShowLevelGuide(1f);
                }
            }
        }

        private void InitLevel()
        {
            guideType = 0;
            if (LevelManager.isGuideLevel())
            {
                // SetLevelData must come before InitLevelGuide, because loading runs ClearItems,
                // which empties the invisible locks that LockAllPoints sets.
                var level = UnrollBallLevelManager.GetGuideLevel();

                game.SetLevelData(level);

                showGuide = true;

                InitLevelGuide();

                ShowLevelGuide(0.5f);
            }
            else
            {
                showGuide = false;

                var level = UnrollBallLevelManager.GetLevelData();

                game.SetLevelData(level);
            }
        }

        private void ResetLevel(HUIEvent ev)
        {
            game.ResetLevel();
        }

        private void LevelHint(HUIEvent ev)
        {
            // The hint button stays disabled until ClearHintItems fires hintRemoveAction, which
            // OnGameHintRemoved uses to re-enable it.
            HUIEventHelper.SetGameHintButtonEnable(false);
            game.ShowLevelHint();
        }

        private void SkipGuide(HUIEvent ev)
        {
            // Dropping the invisible locks frees every block except those with level-defined
            // locks.
            showGuide = false;
            guideHand.StopGuideAnim();
            game.ClearLockPoints();
        }

        private void OnGameSuccess()
        {
            HUIEventHelper.DisableGameViewButtons();
        }

        private void OnGameSuccessAnimEnd()
        {
            LevelManager.levelComplete();
        }

        private void OnGameHintRemoved()
        {
            HUIEventHelper.SetGameHintButtonEnable(true);
        }

        /// <summary>
        /// Returns false when no controller is alive, so the caller knows no reload happened.
        /// </summary>
        public static bool RefreshLevelData()
        {
            if (instance != null)
            {
                instance.InitLevel();

                return true;
            }
            return false;
        }

        #region Guide

        private void InitLevelGuide()
        {
            game.LockAllPoints();

            if (handObj == null)
            {
                handObj = Instantiate(handPrefab, Vector3.zero, Quaternion.identity);
            }

            guideHand = handObj.GetComponent<GuideHand>();
        }

        /// <summary>
        /// Step 1 runs until an item sits at index 8 and guides a slide from index 9 to 8. Step 2
        /// runs until an item sits at index 14 and guides 10 to 14. Both steps first lock every
        /// other cell. Indices go through game.IndexToPoint, so they depend on the guide level's
        /// cellSize.
        /// </summary>
        private void ShowLevelGuide(float delay)
        {
            if (!IsGuide1Completed())
            {
                if (guideType == 1)
                    return;

                guideType = 1;

                var p1 = game.IndexToPoint(9);
                var position1 = game.PointPosition(p1);

                var p2 = game.IndexToPoint(8);
                var position2 = game.PointPosition(p2);

                game.LockAllPoints();

                game.RemoveInvisibleLockPoint(p1);
                game.RemoveInvisibleLockPoint(p2);

                var points = new Vector3[] { position1, position2 };
                guideHand.StartMoveAnimCoroutine(points, 0.5f, delay);
            }
            else if (!IsGuide2Completed())
            {
                if (guideType == 2)
                    return;

                guideHand.StopGuideAnim();
                guideType = 2;

                var p1 = game.IndexToPoint(10);
                var position1 = game.PointPosition(p1);
                var p2 = game.IndexToPoint(14);
                var position2 = game.PointPosition(p2);

                game.LockAllPoints();
                game.RemoveInvisibleLockPoint(p1);
                game.RemoveInvisibleLockPoint(p2);

                var points = new Vector3[] { position1, position2 };
                guideHand.StartMoveAnimCoroutine(points, 0.5f, delay);
            }
            else
            {
                // Once both targets hold items only the animation stops. The last step's invisible
                // locks stay until SkipGuide clears them or the level is loaded again.
                guideHand.StopGuideAnim();
            }

            bool IsGuide1Completed()
            {
                var pos = game.IndexToPoint(8);
                return game.HasItem(pos);
            }

            bool IsGuide2Completed()
            {
                var pos = game.IndexToPoint(14);
                return game.HasItem(pos);
            }
        }

        #endregion
    }
}
