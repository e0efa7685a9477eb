/*
 * Turns mouse input into one-cell block slides on a square grid and keeps the grid's layout,
 * contents and locks. CaclulateSize must run first. It fixes the board rectangle once, derives the
 * cell size and scale, and allocates the position, object and value arrays. Every other method
 * indexes those arrays by [x, y], where x is the column and y is the row counted downward. Update
 * maps a press to a cell and tracks the drag, and TrySwapItems passes a legal move to
 * SwapPointValue. SwapPointValue sets Animing, so input stops until the DOTween move calls
 * OnItemMoveEnded; subclasses fill the grid through AddItem and react through the virtual move
 * hooks.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnrollBall
{
    public abstract class UnrollBallBaseGame : MonoBehaviour
    {
        // game square
        public GameObject squareBg;

        /// <summary>
        /// Its sprite bounds set the cell aspect ratio, and the scale that makes one item span
        /// exactly one cell width.
        /// </summary>
        public GameObject itemPrefab;
        public GameObject itemHelprPrefab;

        // 默认占屏幕的百分比：方块边长/2 / 屏幕宽度
        public float squarePercentOfScreen;
        // 与边框 padding
        public float squarePadding;
        // item 间隔
        public float itemMargin;

        /// <summary>
        /// The grid is cellSize by cellSize. ResetLevel overwrites this value from the level's item
        /// count before CaclulateSize runs.
        /// </summary>
        public int cellSize;

        // Generated
        private Rect squareRect;
        /// <summary>
        /// Uniform scale given to items and the ball so that the sprite's width equals itemWidth.
        /// squareRect above stores the board's top-left corner in x and y, with y as the top edge
        /// and height extending downward, and it is computed only once.
        /// </summary>
        protected float itemScale;

        /// <summary>
        /// Cell size in world units. Height follows the item sprite's aspect ratio, so cells may be
        /// taller than they are wide.
        /// </summary>
        protected float itemWidth;
        protected float itemHeight;

        /// <summary>
        /// World center of each cell, indexed [column, row] with row 0 at the top.
        /// </summary>
        protected Vector3[,] itemPositionArray;

        /// <summary>
        /// Set by subclasses from the level. The path check starts at startPoint and succeeds only
        /// on reaching endPoint.
        /// </summary>
        protected Point startPoint;
        protected Point endPoint;

        /// <summary>
        /// Level-defined locks. invisibleLockPoints holds extra locks with no visual, used to
        /// restrict moves during a guide. Lookups build new Point instances, so HashSet membership
        /// depends on Point's equality.
        /// </summary>
        protected HashSet<Point> lockPoints = new HashSet<Point>();
        private HashSet<Point> invisibleLockPoints = new HashSet<Point>();

        /// <summary>
        /// Minimum drag distance in world units, on either axis, before a drag counts as a slide.
        /// </summary>
        protected float itemMoveLimit = 0.25f;
        /// <summary>
        /// World-unit distance from an empty cell's center within which a press stays on that cell
        /// instead of snapping to a neighbor. CaclulateSize recomputes it from itemWidth.
        /// </summary>
        private float itemSuckDistance = 0.5f;

        /// <summary>
        /// One GameObject per cell, null where empty; HasItem reads this array.
        /// </summary>
        protected GameObject[,] itemObjectArray;

        /// <summary>
        /// Per-cell block value, 0 for empty. HasValue and the move rule read it, and
        /// SwapPointValue keeps it in step with itemObjectArray.
        /// </summary>
        protected int[,] itemValueArray;

        /// <summary>
        /// Cell grabbed at press time. It stays fixed for the whole drag, so a drag can slide only
        /// the block it started on.
        /// </summary>
        private Point touchStartPoint;

        /// <summary>
        /// Input is processed only in Started. Animing blocks input during a move tween, and Ended
        /// blocks it after success.
        /// </summary>
        protected GameState gameState = GameState.Started;

        /// <summary>
        /// True between a valid press on a movable block and the first slide or rejected move.
        /// touchStartPotision is the world position of that press and serves as the reference for
        /// drag distance.
        /// </summary>
        private bool isTouchingBall = false;
        private Vector2 touchStartPotision;

        protected virtual void Awake()
        {
            // 创建无用的 Item 用于解决 Sprite 加载缓慢的情况
            Instantiate(itemHelprPrefab);
        }

        protected virtual void Start()
        {
            gameState = GameState.Started;
        }

        /// <summary>
        /// A press picks the block. While the button is held, each frame compares the pointer with
        /// the press position until TrySwapItems performs or rejects one move.
        /// </summary>
        protected virtual void Update()
        {
            // Presses over UI elements or an active IMGUI control are ignored, so buttons drawn
            // over the board don't also slide blocks.
            if (EventSystem.current.IsPointerOverGameObject() || GUIUtility.hotControl != 0)
            {
                return;
            }

            if (gameState != GameState.Started)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // A new press first clears any earlier touch, so presses outside the grid grab
                // nothing.
                EndTouchEvent();
                if (TouchPointInRect(position, out Point point))
                {
                    // 如果点击到空 point，但附近存在 item，则认为是点击到 item 附近
                    if (!HasItem(point) && FindAroundSuckPoint(position, point, out var toPoint))
                    {
                        point = toPoint;
                    }

                    // After snapping, the cell must still hold an object, because
                    // FindAroundSuckPoint checks only bounds, not occupancy.
                    if (!HasItem(point))
                    {
                        EndTouchEvent();
                        return;
                    }

                    // Item locked
                    if (IsItemLocked(point))
                    {
                        OnItemCanNotBeMoved();
                        EndTouchEvent();
                        return;
                    }

                    isTouchingBall = true;
                    touchStartPotision = position;

                    touchStartPoint = point;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (!isTouchingBall)
                {
                    return;
                }

                if (touchStartPoint != null)
                {
                    var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // The drag is evaluated only while the pointer is inside the grid. The cell
                    // under the pointer is not used, only the raw positions.
                    if (TouchPointInRect(position, out Point point))
                    {
                        // 针对第一次点击后移动的
                        TrySwapItems(touchStartPoint, touchStartPotision, position);
                    }
                }
            }
        }

        private void EndTouchEvent()
        {
            isTouchingBall = false;
        }

        protected void CaclulateSize()
        {
            // Sprite bounds in local units give itemRatio, height over width. The cells and the
            // square background share this ratio.
            var bounds = itemPrefab.GetComponent<SpriteRenderer>().sprite.bounds;
            Vector2 itemSize = bounds.size;
            var itemRatio = itemSize.y / itemSize.x;

            // 根据屏幕大小 和 squarePercentOfScreen 计算宽高
            if (squareRect == Rect.zero)
            {
                // 兼容平板尽量完整显示背景，可能会导致本来不符合游戏的屏幕显示稍微不全
                // 参考 IphoneX 0.453, 0.5327 SE=0.5625f
                float ratio = 0.5625f;
                // 屏幕参考比例
                float screenRatio = (float)Screen.width / Screen.height;
                // 动态修改 squarePercentOfScreen
                // 如果当前 ratio 值大于参考 ratio 值，这说明当前设备接近长方形，正常显示
                // 如果当前 ratio 小于参考 ratio 值，这说明当前设备接近正方形比较短，需要动态调整方块大小
                var percentOfScreen = squarePercentOfScreen;

                // Screens wider than the reference ratio shrink the square. For a 3:4 screen,
                // screenRatio 0.75 gives percent (0.75 - 0.5625) / 0.5625 ≈ 0.333, so
                // percentOfScreen ≈ 0.667 of the base. The lerp then moves it 20% back toward the
                // base, giving ≈ 0.733 of the base. Narrower screens keep the base value.
                if (ratio < screenRatio)
                {
                    float percent = (screenRatio - ratio) / ratio;
                    percentOfScreen = (1 - percent) * squarePercentOfScreen;
                    // 从 percentOfScreen 动态过渡为 squarePercentOfScreen
                    // 计算合理的比例值
                    percentOfScreen = Mathf.Lerp(percentOfScreen, squarePercentOfScreen, 0.2f);
                }

                // 最大不能超过squarePercentOfScreen
                if (percentOfScreen >= squarePercentOfScreen)
                {
                    percentOfScreen = squarePercentOfScreen;
                }

                // World coordinates of the screen's top-right corner. squareWidth is twice the
                // chosen fraction of that x value, centered on this object's x.
                Vector2 screen = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
                float squareWidth = screen.x * percentOfScreen * 2;
                float squareHeight = squareWidth * itemRatio;

                // The rect is stored by its top-left corner: squareY is the top edge, and other
                // code subtracts height to reach the bottom.
                float squareX = transform.position.x - squareWidth / 2;
                float squareY = transform.position.y + squareHeight / 2;

                squareRect = new Rect(squareX, squareY, squareWidth, squareHeight);

                squareBg.GetComponent<SpriteRenderer>().size = new Vector2(squareWidth, squareHeight);
            }
            // Cell width fills the square minus padding on both sides and the gaps between cells.
            // For example, width 6, padding 0.2, margin 0.1 and 4 cells give (6 - 0.4 - 0.3) / 4 =
            // 1.325.
            itemWidth = (squareRect.width - squarePadding * 2 - itemMargin * (cellSize - 1)) / cellSize;
            itemHeight = itemWidth * itemRatio;

            // Scaling the sprite by this makes its width equal itemWidth, and its height then
            // equals itemHeight because both follow itemRatio.
            itemScale = itemWidth / itemSize.x;

            // With itemWidth 1.325 this gives (1.325 - 0.6) / 2 = 0.3625 world units.
            itemSuckDistance = (itemWidth - 0.6f) / 2;

            // left and top give the center of cell (0, 0), inset from the square's top-left corner
            // by the padding and half a cell.
            var left = squareRect.x + (itemWidth / 2) + squarePadding;
            var top = squareRect.y - (itemHeight / 2) - squarePadding;

            InitItemPosition(cellSize, left, top, itemWidth, itemHeight);
        }

        /// <summary>
        /// Replaces all three arrays, so objects still held by the old itemObjectArray are no
        /// longer tracked; ResetLevel destroys them through ClearItems before resizing. Cell [i, j]
        /// is column i from the left and row j from the top, spaced by cell size plus margin.
        /// </summary>
        private void InitItemPosition(int size, float left, float top, float itemWidth, float itemHeight)
        {
            itemPositionArray = new Vector3[size, size];
            itemObjectArray = new GameObject[size, size];
            itemValueArray = new int[size, size];

            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    var x = i * (itemWidth + itemMargin);
                    var y = j * (itemHeight + itemMargin);

                    itemPositionArray[i, j] = new Vector3(left + x, top - y);
                }
            }
        }

        /// <summary>
        /// Editor-only drawing. It draws the square outline in green, then cellSize + 1 blue lines
        /// in each direction at the cell pitch, starting inside the padding.
        /// </summary>
        private void OnDrawGizmos()
        {
            DrawSquareRect();

            if (itemPositionArray != null)
            {
                Gizmos.color = Color.blue;

                var left = squareRect.x + squarePadding;
                var top = squareRect.y - squarePadding;

                var right = left + (itemWidth + itemMargin) * cellSize;
                var bottom = top - (itemHeight + itemMargin) * cellSize;


                for (int i = 0; i <= cellSize; ++i)
                {
                    {
                        var startPoint = new Vector3(left, top - (itemHeight + itemMargin) * i);
                        var endPoint = new Vector3(right, top - (itemHeight + itemMargin) * i);

                        Gizmos.DrawLine(startPoint, endPoint);
                    }

                    {
                        var startPoint = new Vector3(left + (itemWidth + itemMargin) * i, top);
                        var endPoint = new Vector3(left + (itemWidth + itemMargin) * i, bottom);

                        Gizmos.DrawLine(startPoint, endPoint);
                    }
                }
            }
        }

        private void DrawSquareRect()
        {
            var left = squareRect.x;
            var top = squareRect.y;
            var right = left + squareRect.width;
            var bottom = top - squareRect.height;

            var leftTop = new Vector3(left, top);
            var rightTop = new Vector3(right, top);
            var rightBottom = new Vector3(right, bottom);
            var leftBottom = new Vector3(left, bottom);

            Gizmos.color = Color.green;

            Gizmos.DrawLine(leftTop, rightTop);
            Gizmos.DrawLine(rightTop, rightBottom);
            Gizmos.DrawLine(rightBottom, leftBottom);
            Gizmos.DrawLine(leftBottom, leftTop);
        }

        /// <summary>
        /// Empties both lock sets, destroys every cell object and zeroes every value. Hint objects
        /// are not held in itemObjectArray, so this leaves them to ClearHintItems.
        /// </summary>
        public void ClearItems()
        {
            lockPoints.Clear();
            invisibleLockPoints.Clear();

            for (int i = 0; i < cellSize; ++i)
            {
                for (int j = 0; j < cellSize; ++j)
                {
                    Destroy(itemObjectArray[i, j]);
                    itemValueArray[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses that show hint objects; it is called when every move tween starts.
        /// </summary>
        public virtual void ClearHintItems()
        {
        }

        /// <summary>
        /// Creates an item under this transform at a world position with the cell scale, without
        /// recording it in the grid arrays. Callers that need it tracked use the Point overload or
        /// store it themselves.
        /// </summary>
        protected GameObject AddItem(Vector3 position)
        {
            var obj = UnityEngine.Object.Instantiate<GameObject>(itemPrefab, position, Quaternion.identity);

            obj.transform.SetParent(transform);
            obj.transform.localScale = new Vector3(itemScale, itemScale, itemScale);

            return obj;
        }

        /// <summary>
        /// Tracks the new item in itemObjectArray and sets the cell value to 1 rather than to a
        /// typed value.
        /// </summary>
        protected GameObject AddItem(Point point)
        {
            itemObjectArray[point.x, point.y] = AddItem(itemPositionArray[point.x, point.y]);
            itemValueArray[point.x, point.y] = 1;

            return itemObjectArray[point.x, point.y];
        }

        /// <summary>
        /// index 转换为 Point
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Point IndexToPoint(int index)
        {
            // x is the outer coordinate. With cellSize 4, index 9 gives x = 2, y = 1, and
            // PointToIndex maps (2, 1) back to 2 * 4 + 1 = 9. Level arrays are filled in the same
            // order.
            var x = index / cellSize;
            var y = index % cellSize;
            return new Point(x, y);
        }

        public int PointToIndex(Point point)
        {
            return point.x * cellSize + point.y;
        }

        public Vector3 PointPosition(Point point)
        {
            return itemPositionArray[point.x, point.y];
        }

        public Vector3 PointPosition(int x, int y)
        {
            return itemPositionArray[x, y];
        }

        /// <summary>
        /// 检查点击区域
        /// </summary>
        /// <param name="position"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        protected bool TouchPointInRect(Vector3 position, out Point point)
        {
            // Cell coordinates come from the distance to the grid's top-left corner, inside the
            // padding, divided by the cell pitch. For example, square x -2, padding 0.2, pitch
            // 1.425 and touch x 0.3 give floor(2.1 / 1.425) = 1. FloorToInt keeps points left of
            // or above the grid negative, so IsPointInArray rejects them.
            int x = Mathf.FloorToInt((position.x - squareRect.x - squarePadding) / (itemWidth + itemMargin));
            int y = Mathf.FloorToInt((squareRect.y - squarePadding - position.y) / (itemHeight + itemMargin));

            if (IsPointInArray(x, y))
            {
                point = new Point(x, y);
                return true;
            }
            // point is null on failure, so callers must check the return value before using it.
            point = null;
            return false;
        }

        protected bool IsPointInArray(int x, int y)
        {
            return (x >= 0 && x < cellSize) && (y >= 0 && y < cellSize);
        }

        /// <summary>
        /// 查找临近有实体的 Point
        /// </summary>
        /// <param name="position"></param>
        /// <param name="fromPoint"></param>
        /// <param name="aroundPoint"></param>
        /// <returns></returns>
        private bool FindAroundSuckPoint(Vector2 position, Point fromPoint, out Point aroundPoint)
        {
            // A press on an empty cell snaps to the neighbor in the direction of its larger offset
            // from the cell center. It does not snap when the press lies within itemSuckDistance
            // of the center on both axes.
            var point = PointPosition(fromPoint);

            var differenceX = (point.x - position.x);
            var differenceY = (point.y - position.y);

            var differenceXAbs = Mathf.Abs(differenceX);
            var differenceYAbs = Mathf.Abs(differenceY);

            // 误差在 itemSuckDistance 内，认为点击到 fromPoint
            if (differenceXAbs < itemSuckDistance && differenceYAbs < itemSuckDistance)
            {
                aroundPoint = null;
                return false;
            }

            // The difference is center minus press. A positive X means the press is left of
            // center, so x - 1. A positive Y means the press is below center, and since rows count
            // downward that is y + 1. Ties go to the horizontal axis.
            aroundPoint = new Point(fromPoint);

            if (differenceXAbs >= differenceYAbs)
            {
                if (differenceX > 0)
                {
                    aroundPoint.x -= 1;
                }
                else
                {
                    aroundPoint.x += 1;
                }
            }
            else
            {
                if (differenceY > 0)
                {
                    aroundPoint.y += 1;
                }
                else
                {
                    aroundPoint.y -= 1;
                }
            }

            // Only bounds are checked here; the caller tests whether the neighbor holds an item.
            if (IsPointInArray(aroundPoint.x, aroundPoint.y))
            {
                return true;
            }

            aroundPoint = null;
            return false;
        }

        /// <summary>
        /// Turns a drag into a single step along the larger axis from the grabbed cell, using the
        /// same sign rules as FindAroundSuckPoint: dragging right gives x + 1 and dragging up gives
        /// y - 1.
        /// </summary>
        private void TrySwapItems(Point startPoint, Vector2 startPosition, Vector2 endPosition)
        {
            Point nextPoint = new Point(startPoint);

            var differenceX = startPosition.x - endPosition.x;
            var differenceY = startPosition.y - endPosition.y;

            var differenceXAbs = Mathf.Abs(differenceX);
            var differenceYAbs = Mathf.Abs(differenceY);

            // Drags shorter than itemMoveLimit on both axes leave the touch active, so later
            // frames can still trigger the move.
            if (differenceXAbs < itemMoveLimit && differenceYAbs < itemMoveLimit)
            {
                return;
            }

            if (differenceXAbs >= differenceYAbs)
            {
                if (differenceX > 0)
                {
                    nextPoint.x -= 1;
                }
                else
                {
                    nextPoint.x += 1;
                }
            }
            else
            {
                if (differenceY > 0)
                {
                    nextPoint.y += 1;
                }
                else
                {
                    nextPoint.y -= 1;
                }
            }

            // A step off the grid edge also leaves the touch active.
            if (!IsPointInArray(nextPoint.x, nextPoint.y))
            {
                return;
            }

            // From here the touch is used up: even a rejected move ends the drag, and the player
            // must press again.
            EndTouchEvent();

            var xDifference = startPoint.x - nextPoint.x;
            var yDifference = startPoint.y - nextPoint.y;

            if (xDifference != 0 && yDifference != 0)
            {
                return;
            }

            // 移动到锁定位置或者目的位置已存在方块，则无法移动
            if (IsItemLocked(nextPoint) || HasValue(nextPoint))
            {
                return;
            }

            // The grabbed block slides into the empty neighbor over 0.1 s, and input stays blocked
            // until the tween completes.
            SwapPointValue(nextPoint, startPoint, 0.1f);
        }

        /// <summary>
        /// 交换两个位置把（value, item）
        /// </summary>
        /// <param name="emptyPoint"></param>
        /// <param name="other"></param>
        protected void SwapPointValue(Point emptyPoint, Point other, float duration)
        {
            // other must hold an object, because the tween's completion callback is what returns
            // gameState to Started after a move. Values are swapped both ways, but the object at
            // emptyPoint is overwritten, so emptyPoint is expected to hold no object.
            gameState = GameState.Animing;

            var otherValue = itemValueArray[emptyPoint.x, emptyPoint.y];
            itemValueArray[emptyPoint.x, emptyPoint.y] = itemValueArray[other.x, other.y];

            itemValueArray[other.x, other.y] = otherValue;

            // 重新布局
            Vector3 emptyPosition = itemPositionArray[emptyPoint.x, emptyPoint.y];
            GameObject otherItem = itemObjectArray[other.x, other.y];

            MoveItemToPosition(otherItem, emptyPosition, duration);

            itemObjectArray[other.x, other.y] = null;
            itemObjectArray[emptyPoint.x, emptyPoint.y] = otherItem;
        }

        /// <summary>
        /// The callbacks belong to this tween: OnStart clears hints as motion begins, and
        /// OnComplete reopens input and lets subclasses check the result.
        /// </summary>
        private void MoveItemToPosition(GameObject obj, Vector3 position, float duration)
        {
            if (obj != null)
            {
                var tweener = obj.transform.DOMove(position, duration, false);

                tweener.OnStart(() =>
                {
                    OnItemMoveStarted();
                });

                tweener.OnComplete(() =>
                {
                    OnItemMoveEnded();
                });
            }
        }

        protected virtual void OnItemMoveStarted()
        {
            ClearHintItems();
        }

        /// <summary>
        /// Overrides must call this before anything that may set another state, since it resets the
        /// state to Started.
        /// </summary>
        protected virtual void OnItemMoveEnded()
        {
            gameState = GameState.Started;
        }

        protected virtual void OnItemCanNotBeMoved()
        {
            LogUtil.Log("Item can not be moved");
        }

        /// <summary>
        /// A cell is locked if either set holds it.
        /// </summary>
        protected bool IsItemLocked(Point point)
        {
            return lockPoints.Contains(point) || invisibleLockPoints.Contains(point);
        }

        /// <summary>
        /// Adds every cell to the invisible set, and callers then remove the cells the player may
        /// use. ClearItems empties this set, so call this after a level is loaded.
        /// </summary>
        public void LockAllPoints()
        {
            for (int i = 0; i < cellSize; ++i)
            {
                for (int j = 0; j < cellSize; ++j)
                {
                    invisibleLockPoints.Add(new Point(i, j));
                }
            }
        }

        public void RemoveInvisibleLockPoint(Point point)
        {
            invisibleLockPoints.Remove(point);
        }

        /// <summary>
        /// Clears only the invisible locks; level-defined lockPoints stay in force.
        /// </summary>
        public void ClearLockPoints()
        {
            invisibleLockPoints.Clear();
        }

        /// <summary>
        /// HasItem tests the object array and HasValue the value array; the move rule uses HasValue
        /// for the target cell.
        /// </summary>
        public bool HasItem(Point point)
        {
            return itemObjectArray[point.x, point.y] != null;
        }

        public bool HasValue(Point point)
        {
            return itemValueArray[point.x, point.y] != 0;
        }
    }
}
