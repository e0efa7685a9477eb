/*
 * Loads a level into the grid, shows hints, and walks the track from the start cell after each
 * finished move to test for a completed path. Level data sets cell values, objects, start, end,
 * locks and a separate hint layout, and ResetLevel rebuilds all of it. When a move tween ends,
 * CheckLevelConnection runs. On success it sets Ended, fires successAction and rolls the ball
 * along the traced cells with DOTween, then fires successAnimEndAction when the final shrink
 * finishes. hintRemoveAction fires whenever hint objects are cleared.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Audio;

namespace UnrollBall
{
    public class UnrollBallGame : UnrollBallBaseGame
    {
        /// <summary>
        /// Seconds of ball travel per path entry, so total rolling time grows with path length.
        /// </summary>
        private const float ITEM_ANIM_DURATION = 0.25f;

        private UnrollBallLevel levelData;

        /// <summary>
        /// Per-cell hint values from the level. They are shown as separate objects that never enter
        /// the grid arrays.
        /// </summary>
        protected int[,] hintValueArray;

        private List<GameObject> hintItems = new List<GameObject>();

        public GameObject ballPrefab;
        private GameObject ball;

        /// <summary>
        /// Corner offset for curved cells, multiplied by itemScale, so the ball's route bends
        /// through the curve instead of passing the cell center.
        /// </summary>
        public float circlePointOffset;

        /// <summary>
        /// Looping roll sound, started on success and stopped when the ball reaches the end of its
        /// path.
        /// </summary>
        private AudioSource loopAudioSource;

        public Action successAnimEndAction;

        public UnityAction successAction;

        public Action hintRemoveAction;

        /// <summary>
        /// The ball is created once and reused across resets. Its scale is refreshed because cell
        /// size may change between levels.
        /// </summary>
        protected void SetupBall()
        {
            if (ball == null)
            {
                ball = Instantiate(ballPrefab, transform);
            }

            ball.transform.localScale = new Vector3(itemScale, itemScale, itemScale);
            ball.transform.position = GetBallStartPosition();
        }

        /// <summary>
        /// Lifts the ball above the cell center by the extra height itemHeight - itemWidth, the
        /// same lift OnGameSuccess applies to path points. For example, width 1.325 with ratio 1.2
        /// gives 1.59 - 1.325 = 0.265.
        /// </summary>
        private Vector3 GetBallStartPosition()
        {
            var position = itemPositionArray[startPoint.x, startPoint.y];
            position.y += itemHeight - itemWidth;

            return position;
        }
        protected override void OnItemMoveStarted()
        {
            base.OnItemMoveStarted();
        }

        /// <summary>
        /// The base call resets gameState to Started first, so a success found by
        /// CheckLevelConnection can then set Ended.
        /// </summary>
        protected override void OnItemMoveEnded()
        {
            base.OnItemMoveEnded();

            AudioManager.PlayOneShot(eAudioId.audio_block_move);
            CheckLevelConnection();
        }

        protected override void OnItemCanNotBeMoved()
        {
            base.OnItemCanNotBeMoved();

            AudioManager.PlayOneShot(eAudioId.audio_block_static);
        }

        /// <summary>
        /// Follows the track cell by cell. Each cell's value gives its type, and
        /// GameUtils.FindNextPointByType picks the next cell from the current and previous ones.
        /// The walk stops without success on no next cell, on leaving the grid, or when the shape
        /// implied by the previous and next cells differs from the current type.
        /// </summary>
        public void CheckLevelConnection()
        {
            Point witheInPoint = null;

            var currentPoint = startPoint;
            var nextValue = itemValueArray[startPoint.x, startPoint.y];

            // lastValue stays 1 throughout, so the walk rejects any next cell whose value is 0 or
            // 1.
            var lastValue = 1;

            List<Point> pathPoints = new List<Point>();
            pathPoints.Add(startPoint);

            while (true)
            {
                var currentType = GameUtils.GetTypeByValue(nextValue);
                var nextPoint = GameUtils.FindNextPointByType(currentPoint, witheInPoint, currentType);
                if (nextPoint == null)
                {
                    return;
                }

                if (!IsPointInArray(nextPoint.x, nextPoint.y))
                {
                    return;
                }

                nextValue = itemValueArray[nextPoint.x, nextPoint.y];
                // 值没有增加
                if (nextValue <= lastValue)
                {
                    return;
                }

                var itemType = GameUtils.DetermineItemType(currentPoint, witheInPoint, nextPoint);
                if (itemType != currentType)
                {
                    return;
                }


                pathPoints.Add(nextPoint);

                // witheInPoint holds the previous cell for the next lookup and type check.
                witheInPoint = currentPoint;
                currentPoint = nextPoint;

                // At the end cell the exit is null, and the type implied by the entry alone must
                // equal the stored value. endPoint is then added a second time, so it appears
                // twice at the tail of the path.
                if (endPoint.Equals(nextPoint))
                {
                    itemType = GameUtils.DetermineItemType(nextPoint, witheInPoint, null);
                    if ((int)itemType != itemValueArray[endPoint.x, endPoint.y])
                    {
                        return;
                    }

                    pathPoints.Add(endPoint);

                    OnGameSuccess(pathPoints);
                    break;
                }
            }
        }

        /// <summary>
        /// Converts each path cell to a world waypoint. Curves and horizontal pieces are lifted by
        /// itemHeight - itemWidth, and curves are also pushed toward their corner: offset 0.3 at
        /// itemScale 0.5 moves a CircleRightTop point by (+0.15, +0.15 + lift). Other types keep
        /// the cell center.
        /// </summary>
        private void OnGameSuccess(List<Point> pathPoints)
        {
            // Ended stops all board input until ResetLevel sets Started again.
            gameState = GameState.Ended;

            OnGameSuccess();

            Vector3[] paths = new Vector3[pathPoints.Count];

            for (int i = 0;i < pathPoints.Count;++i)
            {
                var point = pathPoints[i];

                var itemPosition = itemPositionArray[point.x, point.y];
                var itemType = GameUtils.GetTypeByValue(itemValueArray[point.x, point.y]);

                var offsetX = circlePointOffset * itemScale;
                var offsetY = circlePointOffset * itemScale;

                var moveY = itemHeight - itemWidth;

                float x = 0;
                float y = 0;

                switch (itemType)
                {
                    case ItemType.CircleLeftTop:
                        x = -offsetX;
                        y = (offsetY + moveY);
                        break;
                    case ItemType.CircleLeftBottom:
                        x = -offsetX;
                        y = (-offsetY + moveY);
                        break;
                    case ItemType.CircleRightTop:
                        x = offsetX;
                        y = (offsetY + moveY);
                        break;
                    case ItemType.CircleRightBottom:
                        x = offsetX;
                        y = (-offsetY + moveY);
                        break;
                    case ItemType.RayLeft:
                    case ItemType.RayRight:
                    case ItemType.LineHorizontal:
                        y = moveY;
                        break;
                }

                if (x != 0 || y != 0)
                {
                    itemPosition = new Vector3(itemPosition.x + x, itemPosition.y + y);
                }

                paths[i] = itemPosition;
            }

            ball.transform.position = GetBallStartPosition();

            // For example, seven entries give 7 * 0.25 = 1.75 s of rolling.
            float duration = paths.Length * ITEM_ANIM_DURATION;

            // A Catmull-Rom path in the XY plane with a resolution of 10 and a green editor gizmo.
            // Its completion stops the loop sound before the shrink.
            var t = ball.transform.DOPath(paths, duration, PathType.CatmullRom, DG.Tweening.PathMode.TopDown2D, 10, Color.green);
            t.SetEase(DG.Tweening.Ease.InOutQuad);
            t.OnComplete(OnBallMoveEnd);
            var t2 = ball.transform.DOScale(0.8f * itemScale, 0.15f);

            // The sequence plays the roll, then shrinks the ball to 80% of the item scale over
            // 0.15 s, then reports the end.
            DG.Tweening.Sequence seq = DOTween.Sequence();

            seq.Append(t);
            seq.Append(t2);

            seq.OnComplete(() =>
            {
                OnGameSuccessAnimEnd();
            });
        }

        private void OnGameSuccess()
        {
            if (successAction != null)
            {
                successAction.Invoke();
            }

            AudioManager.PlayOneShot(eAudioId.audio_ball_start);

            loopAudioSource = AudioManager.PlayLoop(eAudioId.audio_ball_move);
        }

        private void OnBallMoveEnd()
        {
            AudioManager.Stop(loopAudioSource);
            AudioManager.PlayOneShot(eAudioId.audio_ball_goal);
        }

        private void OnGameSuccessAnimEnd()
        {
            if (successAnimEndAction != null)
            {
                successAnimEndAction.Invoke();
            }

            AudioManager.PlayOneShot(eAudioId.audio_ball_over);
        }

        #region Level

        public void SetLevelData(UnrollBallLevel level)
        {
            levelData = level;

            ClearHintItems();

            ResetLevel();
        }

        /// <summary>
        /// Runs at every move start, so hintRemoveAction fires on each move even when no hints were
        /// shown.
        /// </summary>
        public override void ClearHintItems()
        {
            for (int i = 0; i < hintItems.Count; ++i)
            {
                Destroy(hintItems[i]);
            }

            hintItems.Clear();

            HintRemoveEvent();
        }

        /// <summary>
        /// Shows hints at most once until they are cleared. Hint objects come from AddItem(Vector3)
        /// and are kept only in hintItems.
        /// </summary>
        public void ShowLevelHint()
        {
            if (hintItems.Count > 0)
            {
                return;
            }

            for (int i = 0; i < cellSize; ++i)
            {
                for (int j = 0; j < cellSize; ++j)
                {
                    var hintValue = hintValueArray[i, j];

                    if (hintValue > 0)
                    {
                        var position = itemPositionArray[i, j];

                        var item = AddItem(position);
                        var itemType = GameUtils.GetTypeByValue(hintValue);
                        SquareItem.ShowHint(item, itemType);

                        hintItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the level from levelData; a null level just empties the grid.
        /// </summary>
        public void ResetLevel()
        {
            if (levelData == null)
            {
                ClearItems();
                return;
            }

            var lt = levelData;

            int count = lt.items.Length;

            // The item count must be a perfect square. 16 gives a 4 by 4 grid, while 15 gives cs =
            // 3, 9 != 15, and throws.
            int cs = (int)Mathf.Sqrt(count);

            if ((cs * cs) != count)
            {
                throw new UnityException("Wrong items");
            }

            // Clearing comes before CaclulateSize because resizing replaces itemObjectArray, after
            // which the old objects could no longer be destroyed.
            ClearItems();

            if (cs != cellSize)
            {
                cellSize = cs;
                CaclulateSize();
            }

            startPoint = IndexToPoint(lt.start);
            endPoint = IndexToPoint(lt.end);

            hintValueArray = new int[cellSize, cellSize];
            int index = 0;
            // index = i * cellSize + j, matching IndexToPoint. hints needs at least as many
            // entries as items.
            for (int i = 0; i < cellSize; i++)
            {
                for (int j = 0; j < cellSize; j++)
                {
                    var value = lt.items[index];

                    itemValueArray[i, j] = value;

                    if (value != 0)
                    {
                        var position = itemPositionArray[i, j];

                        var item = AddItem(position);
                        var itemType = GameUtils.GetTypeByValue(value);
                        SquareItem.SetItemType(item, itemType);


                        itemObjectArray[i, j] = item;
                    }

                    var hintValue = lt.hints[index];

                    hintValueArray[i, j] = hintValue;
                    index++;
                }
            }

            // The start and end cells must hold items, since their objects are styled here.
            SquareItem.SetupStart(itemObjectArray[startPoint.x, startPoint.y]);
            SquareItem.SetupEnd(itemObjectArray[endPoint.x, endPoint.y]);

            // Locked indices use the same order as items, and each must hold an object to show its
            // lock.
            for (int i = 0; i < lt.locked.Length; i++)
            {
                var lockPoint = IndexToPoint(lt.locked[i]);
                lockPoints.Add(lockPoint);

                SquareItem.EnableLock(itemObjectArray[lockPoint.x, lockPoint.y], true);
            }

            SetupBall();

            // Also reopens input after a success, since OnGameSuccess left the state at Ended.
            gameState = GameState.Started;
        }

        private void HintRemoveEvent()
        {
            if (hintRemoveAction != null)
            {
                hintRemoveAction.Invoke();
            }
        }
        #endregion


    }
}
