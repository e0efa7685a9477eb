/*
 * Runs a grid puzzle in which the player drags from one number to another in the same row or
 * column to place straight lines, up to two per pair, and taps a line's middle to remove one.
 * Start sizes the board and lays out cell centres. Update turns mouse input into a touch mode and
 * picks the nearest reachable number in each direction. A drag then clamps a preview line that
 * stops half a cell before a crossing line. Line objects live in pointLineDict under an ordered
 * pair key, while numberValueDict holds per-number, per-direction counts that every crossing,
 * pass-through and linkage test reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace NumberLink
{

    /// <summary>
    /// Numbers sit on cells whose indices [x, y] grow rightwards and downwards. Neighbour searches
    /// step two cells by default, so the cell between two numbers is where their line runs and
    /// where a perpendicular line may cross. A subclass that overrides Start must call base.Start,
    /// or the touch line and cell layout that Update and AddItem read will not exist.
    /// </summary>
    public abstract class BaseGameLevel : MonoBehaviour
    {
        //生成数字的背景
        public GameObject numberPanel;
        //生成线条的背景
        public GameObject linePanel;

        /// <summary>
        /// Board background; its width sets the board size in CalculateSize.
        /// </summary>
        public Image bg;
        /// <summary>
        /// Taken off each side of the board: in world units for layout and hit testing, and in
        /// hundredths of the bg width when scaling numbers.
        /// </summary>
        public float bgPadding;

        //数字预制
        public GameObject itemPrefab;

        //数字的行列长度
        public int cellSize;

        /// <summary>
        /// Must hold a LineRenderer; it draws the preview from the pressed number toward the
        /// finger.
        /// </summary>
        public GameObject touchLine;
        public Color touchLineColor;
        /// <summary>
        /// touchLinePercent scales the preview width and numberLinePercent the placed lines, both
        /// as shares of one cell's world width.
        /// </summary>
        public float touchLinePercent;
        public float numberLinePercent;


        /// <summary>
        /// Must carry a LineItem component, which AddLine reads.
        /// </summary>
        public GameObject linePrefab;

        /// <summary>
        /// Colour for lines added through the two-point AddLineSafety, the path a finished drag
        /// uses.
        /// </summary>
        public Color lineNormalColor;

        //数字缩放倍数
        private float itemScale = 0;
        //数字的位置
        private Vector3[,] itemPositionArray;

        //数字的值 0-无 1-有
        protected int[,] itemValueArray;

        //数字对象数组 null-无数字
        protected GameObject[,] itemObjArray;

        /// <summary>
        /// World rectangle of the board: x, y is its top-left corner and it spans downward by its
        /// height. It is measured only while still Rect.zero.
        /// </summary>
        protected Rect squareRect;
        /// <summary>
        /// World width and height of one cell, set by CalculateSize and shared by layout, hit
        /// testing and line widths.
        /// </summary>
        protected float itemScaleWidth;
        protected float itemScaleHeight;

        //接触指示线
        private LineRenderer lineRender;


        //接触开始的点
        private Point touchPoint;
        //接触点位置
        private Vector3 touchStartPosition;
        //检测模式
        private TouchMode touchMode;

        //锁定的位置
        private Vector3 lockPosition;
        //锁定的方向
        private Direction lockDirection;
        //锁定的位置区域
        private float lineLockLimit;

        /// <summary>
        /// Candidate ends for the current drag, set on press by FindAroundLinkPoint; null where no
        /// number can be reached that way.
        /// </summary>
        private Point mLeftPoint;
        private Point mRightPoint;
        private Point mTopPoint;
        private Point mBottomPoint;

        private Point leftLockPoint;
        private Point rightLockPoint;
        private Point topLockPoint;

        //点与点之间的线 最大为2根
        protected Dictionary<Vector4, List<GameObject>> pointLineDict = new Dictionary<Vector4, List<GameObject>>();

        //Rect比正方形面积稍微大一些 部分手机会导致最左边和最上边的数字区域偏大
        //允许偏差的范围
        private float itemSuckDistance = 0.5f;

        /// <summary>
        /// Per-number line counts by direction, keyed by cell. An entry appears the first time a
        /// line touches a number and stays until ClearLines.
        /// </summary>
        protected Dictionary<Point, NumberValue> numberValueDict = new Dictionary<Point, NumberValue>();

        //锁定的点
        private HashSet<Point> lockPoints = new HashSet<Point>();

        /// <summary>
        /// Caches the touch line renderer, colours it and gives it two points at the origin, hidden
        /// until a number is pressed. CalculateSize must follow, as it sets the renderer width and
        /// fills itemPositionArray, which Update, AddItem and every search read.
        /// </summary>
        protected virtual void Start()
        {
            lineRender = touchLine.GetComponent<LineRenderer>();
            lineRender.startColor = touchLineColor;
            lineRender.endColor = touchLineColor;
            Vector3[] points = new Vector3[2];
            lineRender.SetPositions(points);
            lineRender.enabled = false;

            CalculateSize();
        }

        protected virtual void Update()
        {
            // A press, drag or release over a UI element, or while an IMGUI control owns the
            // mouse, is ignored for that frame.
            if (EventSystem.current.IsPointerOverGameObject() || GUIUtility.hotControl != 0)
            {
                return;
            }

            // Only one branch runs per frame. GetMouseButton is also true on the press frame, so
            // the else-if keeps the drag code from running before touchPoint and the candidate
            // numbers are set.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A press outside the grid sets nothing, so the touch mode stays as the last
                // release left it.
                if (TouchPointInRect(touchPosition, out touchPoint))
                {
                    if (IsPointLocked(touchPoint))
                    {
                        LogUtil.Log("Point is locked");
                        touchMode = TouchMode.None;
                        return;
                    }
                    // A press on an empty cell that no line runs through, made far enough from the
                    // cell centre, moves one cell toward the touch, so a slightly missed number
                    // still counts. The moved-to cell is checked for a lock again.
                    if (!HasItem(touchPoint.x, touchPoint.y) && !HasLinePassBy(touchPoint) && FindAroundSuckPoint(touchPosition, touchPoint, out Point aroundPoint))
                    {
                        touchPoint = aroundPoint;
                        if (IsPointLocked(touchPoint))
                        {
                            LogUtil.Log("Point is locked");
                            touchMode = TouchMode.None;
                            return;
                        }
                    }

                    // Pressing a number starts a drag from its centre with a zero-length preview.
                    // Any other cell starts a possible tap on a line, remembered by its raw world
                    // position.
                    if (HasItem(touchPoint.x, touchPoint.y))
                    {
                        touchMode = TouchMode.AddLine;
                        touchStartPosition = itemPositionArray[touchPoint.x, touchPoint.y];
                        lineRender.enabled = true;

                        lineRender.SetPosition(0, touchStartPosition);
                        lineRender.SetPosition(1, touchStartPosition);
                        OnNumberTapDown();

                        //找到附近的点
                        FindAroundLinkPoint(touchPoint);
                    }
                    else
                    {
                        touchMode = TouchMode.DeleteLine;
                        touchStartPosition = touchPosition;
                    }
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // Dragging only does anything after a press on a number.
                if (touchMode != TouchMode.AddLine)
                {
                    return;
                }
                Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Leaving the grid or entering a locked cell ends the drag with nothing placed;
                // the release still clears the lock.
                if (TouchPointInRect(touchPosition, out Point point))
                {
                    if (IsPointLocked(point))
                    {
                        LogUtil.Log("Point is locked");
                        DisableTouchLine();
                        return;
                    }
                    float horValue = touchPosition.x - touchStartPosition.x;
                    float verValue = touchPosition.y - touchStartPosition.y;
                    float horAbsValue = Mathf.Abs(horValue);
                    float verAbsValue = Mathf.Abs(verValue);
                    // The axis with the larger offset from the start wins, with ties going
                    // horizontal, and the hovered cell is snapped onto the start's row or column.
                    // Example: start (2,4) and a finger 1.3 right and 0.4 up in cell (3,3) give
                    // point (3,4) and a horizontal move.
                    if (horAbsValue >= verAbsValue)
                    {
                        point.y = touchPoint.y;
                        HandleHorizontalMove(touchPosition, point);
                    }
                    else
                    {
                        point.x = touchPoint.x;
                        HandleVerticalMove(touchPosition, point);
                    }
                }
                else
                {
                    DisableTouchLine();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A release counts as a tap only in delete mode, in the pressed cell and within
                // 0.1 world units of the press. The subclass hook runs before the delete is tried.
                if (touchMode == TouchMode.DeleteLine)
                {
                    Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (TouchPointInRect(touchPosition, out Point point))
                    {
                        if (point.Equals(touchPoint) && Vector3.Distance(touchPosition, touchStartPosition) <= 0.1f)
                        {
                            OnLineDeletedByClick();

                            DeleteLineSafety(touchPoint);
                        }
                    }
                }

                // Every release hides the preview and clears the lock; Vector3.zero is the value
                // both lock checks read as no lock.
                DisableTouchLine();
                lockPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Picks the neighbour of point on the side the touch leans toward, using whichever axis
        /// lies farther from the cell centre. It fails when the touch is within itemSuckDistance of
        /// the centre on both axes, or when the neighbour is off the grid. Example: centre (0,0),
        /// touch (-0.3, 0.1) and suck distance 0.2: 0.3 ≥ 0.1 and the centre is right of the touch,
        /// so x drops by one. A touch below the centre raises y, since y indices grow downward.
        /// </summary>
        private bool FindAroundSuckPoint(Vector2 position, Point point, out Point aroundPoint)
        {
            Vector2 touchPosition = PointPosition(point);

            float horValue = touchPosition.x - position.x;
            float verValue = touchPosition.y - position.y;

            float horAbsValue = Mathf.Abs(horValue);
            float verAbsValue = Mathf.Abs(verValue);
            if (horAbsValue < itemSuckDistance && verAbsValue < itemSuckDistance)
            {
                aroundPoint = null;
                return false;
            }

            aroundPoint = new Point(point);
            if (horAbsValue >= verAbsValue)
            {
                if (horValue > 0)
                {
                    aroundPoint.x--;
                }
                else
                {
                    aroundPoint.x++;
                }
            }
            else
            {
                if (verValue > 0)
                {
                    aroundPoint.y++;
                }
                else
                {
                    aroundPoint.y--;
                }
            }

            if (IsPointInArray(aroundPoint.x, aroundPoint.y))
            {
                return true;
            }
            else
            {
                aroundPoint = null;
                return false;
            }
        }

        /// <summary>
        /// Searches cell by cell (step 1) for the nearest number on each side. The cell counts as
        /// passed by a line when the left number has a rightward line and the right number a
        /// leftward one. The vertical pair is only tested when the left-side test fails.
        /// </summary>
        private bool HasLinePassBy(Point point)
        {
            Point leftPoint = FindLeftPoint(point.x, point.y, 1);
            if (leftPoint != null && HasLine(leftPoint, Direction.Right))
            {
                Point rightPoint = FindRightPoint(point.x, point.y, 1);
                if (rightPoint != null && HasLine(rightPoint, Direction.Left))
                {
                    return true;
                }
            }
            else
            {
                Point topPoint = FindTopPoint(point.x, point.y, 1);
                if (topPoint != null && HasLine(topPoint, Direction.Bottom))
                {
                    Point bottomPoint = FindBottomPoint(point.x, point.y, 1);
                    if (bottomPoint != null && HasLine(bottomPoint, Direction.Top))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stores the nearest number in each direction, stepping two cells, as the farthest a drag
        /// from point can reach that way. A candidate is dropped when a perpendicular line crosses
        /// its span, so HasHorizontalPoint and HasVerticalPoint then report nothing in that
        /// direction.
        /// </summary>
        private void FindAroundLinkPoint(Point point)
        {
            mLeftPoint = FindLeftPoint(point.x, point.y);

            //检查中间是否有相交的线
            if (mLeftPoint != null)
            {
                if (CheckPointLineCrossed(mLeftPoint, point)) mLeftPoint = null;
            }

            mRightPoint = FindRightPoint(point.x, point.y);
            if (mRightPoint != null)
            {
                if (CheckPointLineCrossed(mRightPoint, point)) mRightPoint = null;
            }

            mTopPoint = FindTopPoint(point.x, point.y);
            if (mTopPoint != null)
            {
                if (CheckPointLineCrossed(mTopPoint, point)) mTopPoint = null;
            }

            mBottomPoint = FindBottomPoint(point.x, point.y);
            if (mBottomPoint != null)
            {
                if (CheckPointLineCrossed(mBottomPoint, point)) mBottomPoint = null;
            }
        }

        /// <summary>
        /// Mirrors HandleHorizontalMove on the y axis: a finger above the start (larger world y)
        /// needs mTopPoint and one below needs mBottomPoint.
        /// </summary>
        private void HandleVerticalMove(Vector3 position, Point point)
        {
            if (!HasVerticalPoint(position))
            {
                HideTouchLine();
                return;
            }

            if (CheckVerticalLock(position, point))
            {
                return;
            }

            // Beyond one cell, the end is clamped to the candidate number so the preview cannot
            // pass it. Example: touchPoint y 1, mBottomPoint y 5 and a finger in y 7 give value 6,
            // and point.y becomes 5.
            int value = point.y - touchPoint.y;
            if (Mathf.Abs(value) >= 2)
            {
                if (value > 0)
                {
                    point.y = Mathf.Min(point.y, mBottomPoint.y);
                }
                else
                {
                    point.y = Mathf.Max(point.y, mTopPoint.y);
                }
            }

            // The end stays on the column's centre line but follows the finger along it.
            Vector3 pos = itemPositionArray[point.x, point.y];
            pos.y = position.y;
            lineRender.SetPosition(1, pos);
            // A line is tried as soon as the clamped end lands on a number, without waiting for
            // release. The drag ends whether or not the line was placed.
            if (Mathf.Abs(value) >= 2)
            {
                //存在Point说明触摸抬起的时候停留在可以放置的地方
                if (HasItem(point.x, point.y))
                {
                    if (CheckPointLineCrossed(point, touchPoint))
                    {
                        LogUtil.Log("Vertical-lineCroosed");
                    }
                    else if (CheckPointJump(point, touchPoint))
                    {
                        LogUtil.Log("Vertical-pointJumped");
                    }
                    else
                    {
                        AddLineSafety(touchPoint, point);
                    }

                    DisableTouchLine();
                }
            }
        }

        /// <summary>
        /// Compares world y, which grows upward while y indices grow downward, so a finger below
        /// the start means the bottom candidate. A zero offset reports false.
        /// </summary>
        private bool HasVerticalPoint(Vector3 position)
        {
            float value = position.y - touchStartPosition.y;
            if (value < 0)
            {
                return mBottomPoint != null;
            }
            else if (value > 0)
            {
                return mTopPoint != null;
            }

            return false;
        }

        /// <summary>
        /// Returns true while a lock holds the drag, so the caller skips clamping and placement. An
        /// active lock only lets the end retreat toward the start. A new lock is set when the
        /// hovered empty cell has a number two or more cells to its left with a rightward line; the
        /// end is then placed half a cell short of that cell. Example: cell centre y 2.0,
        /// lineLockLimit 0.5, moving down: lock y 2.5, direction Bottom.
        /// </summary>
        private bool CheckVerticalLock(Vector3 position, Point point)
        {
            if (lockPosition != Vector3.zero)
            {
                if (lockDirection == Direction.Top)
                {
                    if (position.y < lockPosition.y)
                    {
                        Vector3 movePosition = new Vector3(lockPosition.x, lockPosition.y, lockPosition.z);
                        movePosition.y = position.y;
                        lineRender.SetPosition(1, movePosition);
                    }
                }
                else if (lockDirection == Direction.Bottom)
                {
                    if (position.y > lockPosition.y)
                    {
                        Vector3 movePosition = new Vector3(lockPosition.x, lockPosition.y, lockPosition.z);
                        movePosition.y = position.y;
                        lineRender.SetPosition(1, movePosition);
                    }
                }
                return true;
            }
            else if (!HasItem(point.x, point.y))
            {
                Point leftPoint = FindLeftPoint(point.x, point.y);
                if (leftPoint != null && HasLine(leftPoint, Direction.Right))
                {
                    lockPosition = itemPositionArray[point.x, point.y];
                    int value = point.y - touchPoint.y;
                    if (value >= 1)
                    {
                        lockPosition.y += lineLockLimit;
                        lockDirection = Direction.Bottom;
                    }
                    else
                    {
                        lockPosition.y -= lineLockLimit;
                        lockDirection = Direction.Top;
                    }
                    lineRender.SetPosition(1, lockPosition);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drives a horizontal drag. With no candidate number that way, the preview collapses to
        /// the start; if a lock applies, it takes over. Otherwise the end is clamped to the
        /// candidate and, once it reaches a number, the line is validated and placed.
        /// </summary>
        private void HandleHorizontalMove(Vector3 position, Point point)
        {
            if (!HasHorizontalPoint(position))
            {
                HideTouchLine();
                return;
            }

            if (CheckHorizontalLock(position, point))
            {
                return;
            }

            // Example: touchPoint x 1, mRightPoint x 5 and a finger in x 7 give value 6 and
            // point.x 5. A finger in x 2 gives value 1, so the end is not clamped and nothing is
            // placed.
            int value = point.x - touchPoint.x;
            if (Mathf.Abs(value) >= 2)
            {
                if (value > 0)
                {
                    point.x = Mathf.Min(point.x, mRightPoint.x);
                }
                else
                {
                    point.x = Mathf.Max(point.x, mLeftPoint.x);
                }
            }

            Vector3 pos = itemPositionArray[point.x, point.y];
            pos.x = position.x;
            lineRender.SetPosition(1, pos);
            // Placement also needs that no vertical line crosses the span and that no other number
            // sits between the ends on the two-cell steps.
            if (Mathf.Abs(value) >= 2)
            {
                //存在Point说明触摸抬起的时候停留在可以放置的地方
                if (HasItem(point.x, point.y))
                {
                    if (CheckPointLineCrossed(point, touchPoint))
                    {
                        LogUtil.Log("Horizontal-lineCroosed");
                    }
                    else if (CheckPointJump(point, touchPoint))
                    {
                        LogUtil.Log("Horizontal-pointJumped");
                    }
                    else
                    {
                        AddLineSafety(touchPoint, point);
                    }

                    DisableTouchLine();
                }
            }
        }

        /// <summary>
        /// Uses the sign of the world offset from the press: right needs mRightPoint, left needs
        /// mLeftPoint, and no offset reports false.
        /// </summary>
        private bool HasHorizontalPoint(Vector3 position)
        {
            float value = position.x - touchStartPosition.x;
            if (value > 0)
            {
                return mRightPoint != null;
            }
            else if (value < 0)
            {
                return mLeftPoint != null;
            }

            return false;
        }

        /// <summary>
        /// Same rule as CheckVerticalLock on x, except that a crossing is found through a number
        /// above the empty cell that has a downward line. Moving right puts the lock half a cell
        /// left of the cell centre with direction Right. While the lock holds, the end follows the
        /// finger only when the finger is left of the lock.
        /// </summary>
        private bool CheckHorizontalLock(Vector3 position, Point point)
        {
            if (lockPosition != Vector3.zero)
            {
                if (lockDirection == Direction.Right)
                {
                    if (position.x < lockPosition.x)
                    {
                        Vector3 movePosition = new Vector3(lockPosition.x, lockPosition.y, lockPosition.z);
                        movePosition.x = position.x;
                        lineRender.SetPosition(1, movePosition);
                    }
                }
                else if (lockDirection == Direction.Left)
                {
                    if (position.x > lockPosition.x)
                    {
                        Vector3 movePosition = new Vector3(lockPosition.x, lockPosition.y, lockPosition.z);
                        movePosition.x = position.x;
                        lineRender.SetPosition(1, movePosition);
                    }
                }
                return true;
            }
            else if (!HasItem(point.x, point.y))
            {
                Point topPoint = FindTopPoint(point.x, point.y);
                if (topPoint != null && HasLine(topPoint, Direction.Bottom))
                {
                    lockPosition = itemPositionArray[point.x, point.y];
                    int value = point.x - touchPoint.x;
                    if (value >= 1)
                    {
                        lockPosition.x -= lineLockLimit;
                        lockDirection = Direction.Right;
                    }
                    else
                    {
                        lockPosition.x += lineLockLimit;
                        lockDirection = Direction.Left;
                    }
                    lineRender.SetPosition(1, lockPosition);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sizes the board once, then derives cell sizes for the current cellSize. The bg width is
        /// scaled against a 1080-wide reference: scaleValue is 1 on a 9:16 screen and shrinks on
        /// wider ones, and it is capped at bg width / 1080. Below the cap, it is averaged with
        /// itself times the cap. Example: bg 900 wide on a 3:4 screen: cap 0.833, scale 0.75,
        /// (0.625 + 0.75) / 2 = 0.6875, width 742.5. The height follows the item prefab's aspect.
        /// </summary>
        private void CalculateSize()
        {
            float bgDefaultSize = 100.0f;

            Vector2 defaultSize = itemPrefab.GetComponent<RectTransform>().sizeDelta;
            float sizeValue = defaultSize.y / defaultSize.x;

            //计算背景区域
            if (squareRect == Rect.zero)
            {
                // Later calls with a new cellSize reuse this first measurement, since it runs only
                // while squareRect is Rect.zero.
                RectTransform rectTransform = bg.GetComponent<RectTransform>();

                float entireWidth = 1080;

                Rect rect = rectTransform.rect;
                float rectWidth = rect.width;
                float standardValue = rectWidth / entireWidth;
                //屏幕16:9
                float showValue = entireWidth / 1920;
                //屏幕比例
                float screenValue = (float)Screen.width / (float)Screen.height;
                //缩放倍数
                float scaleValue = showValue / screenValue;
                if (scaleValue >= standardValue)
                {
                    scaleValue = standardValue;
                }
                else
                {
                    scaleValue = (scaleValue * standardValue + scaleValue) / 2.0f;
                }
                float setWidth = entireWidth * scaleValue;
                float setHeight = setWidth * sizeValue;
                rectTransform.sizeDelta = new Vector2(setWidth, setHeight);

                Vector3[] fourCorners = new Vector3[4];
                // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that
                // order, so index 1 is the top-left and index 3 the bottom-right.
                rectTransform.GetWorldCorners(fourCorners);
                Vector3 leftTop = fourCorners[1];
                Vector3 rightBottom = fourCorners[3];
                float x = Mathf.Abs(rightBottom.x - leftTop.x);
                float y = Mathf.Abs(leftTop.y - rightBottom.y);
                squareRect = new Rect(leftTop.x, leftTop.y, x, y);
            }

            // itemScale fits the prefab to one cell. The bg width and prefab width are both
            // divided by 100, and bgPadding is taken off each side in those units. Example: bg
            // 900, prefab 100, padding 0.5 and cellSize 8 give (9 − 1) / 8 = 1 against 1, so the
            // scale is 1.
            Rect rectParent = bg.GetComponent<RectTransform>().rect;
            float parentWidth = rectParent.width;
            //默认数字背景区域
            float parentBgValue = parentWidth / bgDefaultSize;
            //数字背景区域 无padding
            float itemCellWidth = defaultSize.x / bgDefaultSize;
            //背景区域-padding区域，除以数字区域的列数
            float parentItemCellWidth = (parentBgValue - bgPadding * 2) / cellSize;
            //得出缩放倍数
            itemScale = parentItemCellWidth / itemCellWidth;


            //正方形区域-padding区域，除以数字区域的列数
            itemScaleWidth = (squareRect.width - bgPadding * 2) / cellSize;
            // World cell size: squareRect width less the padding on both sides, split into
            // cellSize columns, with the height taken from the prefab's aspect.
            itemScaleHeight = itemScaleWidth * sizeValue;

            // Half the smaller cell side; a lock stops the preview this far before the centre of a
            // crossed cell.
            lineLockLimit = Mathf.Min(itemScaleWidth, itemScaleHeight) / 2.0f;


            // Centre of cell (0,0): half a cell plus the padding in from the board's top-left.
            float left = squareRect.x + itemScaleWidth / 2.0f + bgPadding;
            float top = squareRect.y - itemScaleHeight / 2.0f - bgPadding;
            InitPosition(left, top, itemScaleWidth, itemScaleHeight);


            SetLineWidth(itemScaleWidth * touchLinePercent);
            // Replaces the field's starting value. Example: a cell width of 1 gives 0.2, so a
            // press must be at least 0.2 from an empty cell's centre on one axis to move to a
            // neighbour.
            itemSuckDistance = (itemScaleWidth - 0.6f) / 2.0f;
        }

        /// <summary>
        /// Editor view of the measured board outline and, once laid out, an icon on every cell
        /// centre. Before Start, squareRect is zero and itemPositionArray is null.
        /// </summary>
        private void OnDrawGizmos()
        {
            float left = squareRect.x;
            float top = squareRect.y;
            float right = left + squareRect.width;
            float bottom = top - squareRect.height;

            Vector3 topLeft = new Vector3(left, top, 0);
            Vector3 topRight = new Vector3(right, top, 0);
            Vector3 bottomRight = new Vector3(right, bottom, 0);
            Vector3 bottomLeft = new Vector3(left, bottom, 0);


            Gizmos.color = Color.green;
            Gizmos.DrawLine(topLeft, topRight);
            Gizmos.DrawLine(topRight, bottomRight);
            Gizmos.DrawLine(bottomRight, bottomLeft);
            Gizmos.DrawLine(bottomLeft, topLeft);

            if (itemPositionArray != null)
            {
                for (int i = 0; i < cellSize; i++)
                {
                    for (int j = 0; j < cellSize; j++)
                    {
                        Gizmos.DrawIcon(itemPositionArray[i, j], "0", true);
                    }
                }
            }
        }


        /// <summary>
        /// Replaces all three grids with fresh cellSize × cellSize arrays, dropping references to
        /// earlier number objects, which is why SetCellSize clears items first. Cell centres step
        /// right by itemWidth for x and down by itemHeight for y.
        /// </summary>
        private void InitPosition(float left, float top, float itemWidth, float itemHeight)
        {
            //行列数字对象区域
            itemPositionArray = new Vector3[cellSize, cellSize];

            //所有的数字都是空白的
            itemValueArray = new int[cellSize, cellSize];

            //所有的数字对象都是空白的
            itemObjArray = new GameObject[cellSize, cellSize];

            //计算行列的数字位置
            for (int i = 0; i < cellSize; i++)
            {
                for (int j = 0; j < cellSize; j++)
                {
                    float x = left + i * itemWidth;
                    float y = top - j * itemHeight;
                    itemPositionArray[i, j] = new Vector3(x, y, 0);
                }
            }

        }

        //接触指示线的大小
        private void SetLineWidth(float lineWidth)
        {
            // The width multiplier and both end widths are set to the same value, so the preview
            // has an even width along its length.
            lineRender.widthMultiplier = lineWidth;
            lineRender.startWidth = lineWidth;
            lineRender.endWidth = lineWidth;
        }

        /// <summary>
        /// Creates a number at a world position under numberPanel, keeping that world position, and
        /// scales it to one cell with itemScale.
        /// </summary>
        private GameObject AddItem(Vector3 position)
        {
            GameObject itemObj = GameObject.Instantiate(itemPrefab, position, Quaternion.identity);
            itemObj.transform.SetParent(numberPanel.transform);
            itemObj.transform.localScale = new Vector3(itemScale, itemScale, itemScale);
            return itemObj;
        }

        /// <summary>
        /// Places a number at [row, column], where the first index is x across and the second y
        /// down, and records it in itemObjArray, which HasItem and every search read. A second call
        /// on the same cell replaces the stored reference without destroying the earlier object.
        /// </summary>
        protected GameObject AddItem(int row, int column)
        {
            Vector3 itemPosition = itemPositionArray[row, column];
            itemObjArray[row, column] = AddItem(itemPosition);
            itemValueArray[row, column] = 1;
            return itemObjArray[row, column];
        }

        /// <summary>
        /// Destroys the numbers, every line object and its counts, and the lock points. It walks
        /// the current grids, so it must run before cellSize changes.
        /// </summary>
        protected void ClearItems()
        {
            for (int i = 0; i < cellSize; i++)
            {
                for (int j = 0; j < cellSize; j++)
                {
                    Destroy(itemObjArray[i, j]);
                    itemValueArray[i, j] = 0;
                }
            }
            ClearLines();
            lockPoints.Clear();
        }

        /// <summary>
        /// Destroys every line object and forgets both the pair lists and the per-number counts,
        /// which also resets what CheckAllNumberLinked compares.
        /// </summary>
        protected void ClearLines()
        {
            var values = pointLineDict.Values;
            foreach (var value in values)
            {
                for (int j = 0; j < value.Count; j++)
                {
                    Destroy(value[j]);
                }
            }
            pointLineDict.Clear();
            numberValueDict.Clear();
        }

        /// <summary>
        /// Clears the board at the old size before changing it, since ClearItems indexes the
        /// current arrays. The layout is recomputed only when the size differs, so a same-size call
        /// just empties the board.
        /// </summary>
        public void SetCellSize(int size)
        {
            ClearItems();
            if (cellSize != size)
            {
                cellSize = size;
                CalculateSize();
            }
        }

        protected bool TouchPointInRect(Vector3 position, out Point point)
        {
            // Maps a world position to a cell from the grid's top-left, inside the padding, as the
            // cells are laid out. Example: squareRect.x −4.5, padding 0, cell width 1 and x −2.2
            // give floor(2.3) = 2. Positions outside the grid give null and false.
            int x = Mathf.FloorToInt((position.x - squareRect.x - bgPadding) / itemScaleWidth);
            int y = Mathf.FloorToInt((squareRect.y - bgPadding - position.y) / itemScaleHeight);
            if (IsPointInArray(x, y))
            {
                point = new Point(x, y);
                return true;
            }

            point = null;
            return false;
        }

        private bool IsPointInArray(int x, int y)
        {
            return x >= 0 && x < cellSize && y >= 0 && y < cellSize;
        }

        /// <summary>
        /// Nearest number from (x, y) in the given direction, stepping two cells; any other
        /// direction gives null.
        /// </summary>
        protected Point FindPoint(int x, int y, Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                    return FindLeftPoint(x, y);
                case Direction.Right:
                    return FindRightPoint(x, y);
                case Direction.Top:
                    return FindTopPoint(x, y);
                case Direction.Bottom:
                    return FindBottomPoint(x, y);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Walks left from x − offset in steps of offset and returns the first cell holding a
        /// number, or null. The default of 2 keeps to cells a line can join, while offset 1 checks
        /// every cell, as the pass-through and tap tests need. Example: from (5,3) with numbers at
        /// (1,3) and (2,3), offset 2 checks x 3 and 1 and returns (1,3); offset 1 returns (2,3).
        /// </summary>
        protected Point FindLeftPoint(int x, int y, int offset = 2)
        {
            for (int i = x - offset; i >= 0; i -= offset)
            {
                if (HasItem(i, y))
                {
                    return new Point(i, y);
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as FindLeftPoint, upward toward y 0.
        /// </summary>
        protected Point FindTopPoint(int x, int y, int offset = 2)
        {
            for (int i = y - offset; i >= 0; i -= offset)
            {
                if (HasItem(x, i))
                {
                    return new Point(x, i);
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk rightward; it stops before x reaches cellSize.
        /// </summary>
        protected Point FindRightPoint(int x, int y, int offset = 2)
        {
            for (int i = x + offset; i < cellSize; i += offset)
            {
                if (HasItem(i, y))
                {
                    return new Point(i, y);
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk downward; it stops before y reaches cellSize.
        /// </summary>
        protected Point FindBottomPoint(int x, int y, int offset = 2)
        {
            for (int i = y + offset; i < cellSize; i += offset)
            {
                if (HasItem(x, i))
                {
                    return new Point(x, i);
                }
            }
            return null;
        }


        /// <summary>
        /// Reads only itemObjArray; x and y must lie inside the grid.
        /// </summary>
        protected bool HasItem(int x, int y)
        {
            return itemObjArray[x, y] != null;
        }

        /// <summary>
        /// Collapses the preview onto the pressed number while keeping it enabled and the drag
        /// alive.
        /// </summary>
        private void HideTouchLine()
        {
            Vector3 pos = itemPositionArray[touchPoint.x, touchPoint.y];
            lineRender.SetPosition(1, pos);
        }

        /// <summary>
        /// Ends the drag: it hides the preview and sets touchMode to None, so later held frames do
        /// nothing until the next press. It leaves lockPosition alone; only a release clears it.
        /// </summary>
        private void DisableTouchLine()
        {
            lineRender.enabled = false;
            touchMode = TouchMode.None;
        }

        //添加一根线
        private void AddLine(Point startPoint, Point endPoint, Color color)
        {
            // The key is the pair (start x, start y, end x, end y), so callers must pass the ends
            // in order for one pair to map to one list.
            Vector4 vector = new Vector4(startPoint.x, startPoint.y, endPoint.x, endPoint.y);
            if (!pointLineDict.TryGetValue(vector, out List<GameObject> list))
            {
                list = new List<GameObject>(2);
                pointLineDict.Add(vector, list);
            }

            // A third drag on a full pair removes lines instead, one per delete, each subject to
            // CanLineBeDeleted. With both deletes allowed, the pair goes back to none, so repeated
            // drags cycle 0, 1, 2, 0.
            if (list.Count >= 2)
            {
                LogUtil.Log("No more lines");
                //有多余的线根据顺序删除
                DeleteLineSafety(startPoint, endPoint);
                DeleteLineSafety(startPoint, endPoint);
                return;
            }


            // The new line spans the two cell centres, with its width as a share of the cell
            // width.
            GameObject newLineObj = GameObject.Instantiate(linePrefab);
            newLineObj.transform.SetParent(linePanel.transform);
            newLineObj.transform.localScale = Vector3.one;
            newLineObj.transform.position = Vector3.zero;
            Vector3[] lineVectors = new Vector3[2];
            lineVectors[0] = itemPositionArray[startPoint.x, startPoint.y];
            lineVectors[1] = itemPositionArray[endPoint.x, endPoint.y];

            LineItem lineItem = newLineObj.GetComponent<LineItem>();
            lineItem.SetLineWidth(itemScaleWidth * numberLinePercent);
            lineItem.SetPositions(lineVectors, color);
            list.Add(newLineObj);

            int horOffset = startPoint.x - endPoint.x;
            // A double line is split: a vertical pair (equal x) shifts its two objects left and
            // right, and a horizontal pair up and down.
            if (list.Count == 2)
            {
                if (horOffset == 0)
                {
                    LineItem.AdjustLinePosition(list[0], Direction.Left);
                    LineItem.AdjustLinePosition(list[1], Direction.Right);
                }
                else
                {
                    LineItem.AdjustLinePosition(list[0], Direction.Top);
                    LineItem.AdjustLinePosition(list[1], Direction.Bottom);
                }
            }

            // Counts are kept at each end. After reordering, the start is the upper or left
            // number, so a vertical line adds Bottom to it and Top to the end, and a horizontal
            // one adds Right and Left.
            if (horOffset == 0)
            {
                OnLineAdded(startPoint, Direction.Bottom);
                OnLineAdded(endPoint, Direction.Top);
            }
            else
            {
                OnLineAdded(startPoint, Direction.Right);
                OnLineAdded(endPoint, Direction.Left);
            }
        }

        protected void AddLineSafety(Point startPoint, Point endPoint, Color color)
        {
            // Ordering the ends first means a drag in either direction reaches the same key.
            ReorderPoint(startPoint, endPoint, out Point firstPoint, out Point secondPoint);
            AddLine(firstPoint, secondPoint, color);
        }

        protected void AddLineSafety(Vector4 position, Color color)
        {
            // Uses the coordinates as given (x, y then z, w) without reordering. The key and the
            // direction counts match the rest of the class only when x, y is the upper or left
            // end.
            Point firstPoint = new Point((int)position.x, (int)position.y);
            Point secondPoint = new Point((int)position.z, (int)position.w);
            AddLine(firstPoint, secondPoint, color);
        }

        /// <summary>
        /// Recolours only the first line of the pair; a missing pair or an empty list changes
        /// nothing.
        /// </summary>
        private void SetLineColor(Point startPoint, Point endPoint, Color color)
        {
            Vector4 vector = new Vector4(startPoint.x, startPoint.y, endPoint.x, endPoint.y);
            if (pointLineDict.TryGetValue(vector, out List<GameObject> list))
            {
                if (list.Count >= 1)
                {
                    GameUtils.ChangeLineColor(list[0], color);
                }
            }
        }

        protected void ChangeLineColor(Point startPoint, Point endPoint, Color color)
        {
            ReorderPoint(startPoint, endPoint, out Point firstPoint, out Point secondPoint);
            SetLineColor(firstPoint, secondPoint, color);
        }

        //添加一根线 保证字典元素小王等于2 字典元素表示两点之间的线
        public void AddLineSafety(Point startPoint, Point endPoint)
        {
            // Adds the line in lineNormalColor.
            AddLineSafety(startPoint, endPoint, lineNormalColor);
        }

        /// <summary>
        /// Removes one line object from the pair and reports whether it did. With two lines, it
        /// drops the first one CanLineBeDeleted allows and puts the survivor back on the straight
        /// centre line, undoing the split from AddLine. With one line, it drops it only if allowed.
        /// An empty list, an unknown pair or a refused delete returns false, and an emptied list
        /// stays in the dictionary.
        /// </summary>
        private bool DeleteLine(Point startPoint, Point endPoint)
        {
            Vector4 vector = new Vector4(startPoint.x, startPoint.y, endPoint.x, endPoint.y);
            if (pointLineDict.TryGetValue(vector, out List<GameObject> list))
            {
                if (list.Count <= 0)
                {
                    return false;
                }
                else if (list.Count == 2)
                {
                    if (CanLineBeDeleted(list[0]))
                    {
                        Vector3[] lineVectors = new Vector3[2];
                        lineVectors[0] = itemPositionArray[startPoint.x, startPoint.y];
                        lineVectors[1] = itemPositionArray[endPoint.x, endPoint.y];
                        LineItem.SetPositions(list[1], lineVectors);
                        GameObject.Destroy(list[0]);
                        list.RemoveAt(0);
                        return true;
                    }
                    else if (CanLineBeDeleted(list[1]))
                    {
                        Vector3[] lineVectors = new Vector3[2];
                        lineVectors[0] = itemPositionArray[startPoint.x, startPoint.y];
                        lineVectors[1] = itemPositionArray[endPoint.x, endPoint.y];
                        LineItem.SetPositions(list[0], lineVectors);
                        GameObject.Destroy(list[1]);
                        list.RemoveAt(1);
                        return true;
                    }
                }
                else if (CanLineBeDeleted(list[0]))
                {
                    GameObject.Destroy(list[0]);
                    list.RemoveAt(0);
                    return true;
                }
            }

            return false;
        }

        protected void DeleteLineSafety(Point startPoint, Point endPoint)
        {
            // Deletes along a column or a row and updates both ends' counts only if a line was
            // removed. Ends that share neither x nor y do nothing.
            ReorderPoint(startPoint, endPoint, out Point firstPoint, out Point secondPoint);
            int horOffset = firstPoint.x - secondPoint.x;
            int verOffset = firstPoint.y - secondPoint.y;

            if (horOffset == 0)
            {
                if (DeleteLine(firstPoint, secondPoint))
                {
                    OnLineDeleted(firstPoint, Direction.Bottom);
                    OnLineDeleted(secondPoint, Direction.Top);
                }
            }
            else if (verOffset == 0)
            {
                if (DeleteLine(firstPoint, secondPoint))
                {
                    OnLineDeleted(firstPoint, Direction.Right);
                    OnLineDeleted(secondPoint, Direction.Left);
                }
            }
        }

        /// <summary>
        /// Deletes one line through a tapped empty cell. Neighbours are found cell by cell, so the
        /// pair is the nearest number on each side. The horizontal pair is used when the left
        /// number has a rightward line; otherwise the vertical pair is tried. DeleteLine returns
        /// false when no line is stored for the pair, so no counts change.
        /// </summary>
        protected void DeleteLineSafety(Point point)
        {
            Point leftPoint = FindLeftPoint(point.x, point.y, 1);
            if (leftPoint != null && HasLine(leftPoint, Direction.Right))
            {
                Point rightPoint = FindRightPoint(point.x, point.y, 1);
                if (rightPoint != null)
                {
                    bool deleted = DeleteLine(leftPoint, rightPoint);
                    if (deleted)
                    {
                        OnLineDeleted(leftPoint, Direction.Right);
                        OnLineDeleted(rightPoint, Direction.Left);
                    }
                }
            }
            else
            {
                Point topPoint = FindTopPoint(point.x, point.y, 1);
                if (topPoint != null && HasLine(topPoint, Direction.Bottom))
                {
                    Point bottomPoint = FindBottomPoint(point.x, point.y, 1);
                    if (bottomPoint != null)
                    {
                        bool deleted = DeleteLine(topPoint, bottomPoint);
                        if (deleted)
                        {
                            OnLineDeleted(topPoint, Direction.Bottom);
                            OnLineDeleted(bottomPoint, Direction.Top);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the number's count record on first use and raises its count for the direction of
        /// the new line. Overrides need to call base for HasLine and the linkage check to stay
        /// correct.
        /// </summary>
        protected virtual void OnLineAdded(Point point, Direction direction)
        {
            NumberValue numberValue;
            if (numberValueDict.ContainsKey(point))
            {
                numberValue = numberValueDict[point];
            }
            else
            {
                numberValue = new NumberValue();
                numberValueDict.Add(point, numberValue);
            }
            numberValue.IncreaseValue(direction);
        }

        /// <summary>
        /// Also creates a record if none exists, so a delete can add an entry to numberValueDict.
        /// Only ClearLines removes records, and CheckAllNumberLinked relies on that when it
        /// compares counts.
        /// </summary>
        protected virtual void OnLineDeleted(Point point, Direction direction)
        {
            NumberValue numberValue;
            if (numberValueDict.ContainsKey(point))
            {
                numberValue = numberValueDict[point];
            }
            else
            {
                numberValue = new NumberValue();
                numberValueDict.Add(point, numberValue);
            }
            numberValue.DecreaseValue(direction);
        }

        /// <summary>
        /// Looks for a vertical line cutting the span from (x, y) to the nearest number on its
        /// right, provided that number has a leftward line. Each intermediate cell, two steps
        /// apart, is tested: the nearest number above needs a downward line, and the next number
        /// below that one an upward line.
        /// </summary>
        protected bool CheckLineCrossed(int x, int y)
        {
            Point rightPoint = FindRightPoint(x, y);
            if (rightPoint != null && HasLine(rightPoint, Direction.Left))
            {
                for (int i = x + 2; i < rightPoint.x; i += 2)
                {
                    Point topPoint = FindTopPoint(i, y);
                    if (topPoint != null && HasLine(topPoint, Direction.Bottom))
                    {
                        Point bottomPoint = FindBottomPoint(topPoint.x, topPoint.y);
                        if (bottomPoint != null && HasLine(bottomPoint, Direction.Top))
                        {
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Returns copies with the upper (smaller y) end first for a column and the left (smaller
        /// x) end first for a row. Identical or diagonal points keep their order. Example: (4,2)
        /// and (1,2) give (1,2) then (4,2).
        /// </summary>
        protected void ReorderPoint(Point point, Point other, out Point first, out Point second)
        {
            int horValue = point.x - other.x;
            int verValue = point.y - other.y;

            if (horValue == 0)
            {
                if (verValue > 0)
                {
                    first = new Point(other);
                    second = new Point(point);
                }
                else
                {
                    first = new Point(point);
                    second = new Point(other);
                }
            }
            else if (verValue == 0)
            {
                if (horValue > 0)
                {
                    first = new Point(other);
                    second = new Point(point);
                }
                else
                {
                    first = new Point(point);
                    second = new Point(other);
                }
            }
            else
            {
                first = new Point(point);
                second = new Point(other);
            }
        }

        /// <summary>
        /// Routes by shared column or row; points that share neither report no crossing.
        /// </summary>
        protected bool CheckPointLineCrossed(Point point, Point other)
        {
            int horValue = point.x - other.x;
            int verValue = point.y - other.y;
            if (horValue == 0)
            {
                return CheckVerticalLineCrossed(point, other);
            }
            else if (verValue == 0)
            {
                return CheckHorizontalLineCrossed(point, other);
            }

            return false;
        }

        private bool CheckHorizontalLineCrossed(Point point, Point other)
        {
            Point firstPoint;
            Point secondPoint;
            int horValue = point.x - other.x;
            if (horValue > 0)
            {
                firstPoint = other;
                secondPoint = point;
            }
            else
            {
                firstPoint = point;
                secondPoint = other;

            }
            // Example: ends at x 1 and 7 on row 3 test x 3 and 5. At x 3, a number at (3,1) with a
            // downward line, followed below by a number with an upward line, means the span is
            // cut.
            for (int i = firstPoint.x + 2; i < secondPoint.x; i += 2)
            {
                Point topPoint = FindTopPoint(i, firstPoint.y);
                if (topPoint != null && HasLine(topPoint, Direction.Bottom))
                {
                    Point bottomPoint = FindBottomPoint(topPoint.x, topPoint.y);
                    if (bottomPoint != null && HasLine(bottomPoint, Direction.Top))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same test turned on its side: each intermediate row is checked for a number on the left
        /// with a rightward line and the next number to its right with a leftward line.
        /// </summary>
        private bool CheckVerticalLineCrossed(Point point, Point other)
        {
            Point firstPoint;
            Point secondPoint;
            int verValue = point.y - other.y;
            if (verValue > 0)
            {
                firstPoint = other;
                secondPoint = point;
            }
            else
            {
                firstPoint = point;
                secondPoint = other;

            }
            for (int i = firstPoint.y + 2; i < secondPoint.y; i += 2)
            {
                Point leftPoint = FindLeftPoint(firstPoint.x, i);
                if (leftPoint != null && HasLine(leftPoint, Direction.Right))
                {
                    Point rightPoint = FindRightPoint(leftPoint.x, leftPoint.y);
                    if (rightPoint != null && HasLine(rightPoint, Direction.Left))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether another number stands between the two ends on the two-cell steps. Ends
        /// two cells apart never count as a jump; otherwise the nearest number from point back
        /// toward other must be other. Example: point (5,3), other (1,3) and a number at (3,3):
        /// FindLeftPoint gives (3,3), so it is a jump. Diagonal pairs report false.
        /// </summary>
        private bool CheckPointJump(Point point, Point other)
        {
            int horValue = point.x - other.x;
            int verValue = point.y - other.y;
            if (horValue == 0)
            {
                if (Mathf.Abs(verValue) == 2)
                {
                    return false;
                }
                else if (verValue > 0)
                {
                    Point topPoint = FindTopPoint(point.x, point.y);
                    return !other.Equals(topPoint);
                }
                else
                {
                    Point bottomPoint = FindBottomPoint(point.x, point.y);
                    return !other.Equals(bottomPoint);
                }
            }
            else if (verValue == 0)
            {
                if (Mathf.Abs(horValue) == 2)
                {
                    return false;
                }
                else if (horValue > 0)
                {
                    Point leftPoint = FindLeftPoint(point.x, point.y);
                    return !other.Equals(leftPoint);
                }
                else
                {
                    Point rightPoint = FindRightPoint(point.x, point.y);
                    return !other.Equals(rightPoint);
                }
            }
            return false;
        }

        /// <summary>
        /// True when the number has a non-zero count in that direction; numbers never touched by a
        /// line report false.
        /// </summary>
        protected bool HasLine(Point point, Direction direction)
        {
            if (numberValueDict.ContainsKey(point))
            {
                NumberValue numberValue = numberValueDict[point];
                return numberValue.GetValue(direction) != 0;
            }
            return false;
        }


        //Point点已经完全链接
        protected bool CheckAllNumberLinked()
        {
            // Collects every number cell, x outer and y inner; the first one found starts the walk
            // below.
            List<Point> allPoints = new List<Point>();
            for (int i = 0; i < cellSize; i++)
            {
                for (int j = 0; j < cellSize; j++)
                {
                    if (HasItem(i, j))
                    {
                        allPoints.Add(new Point(i, j));
                    }
                }
            }

            // A number gets an entry here the first time a line touches it and keeps it after
            // deletions. This count only rules out numbers that never had a line; the walk below
            // checks the current lines. A board with no numbers links nothing.
            if (allPoints.Count != numberValueDict.Count || allPoints.Count == 0)
            {
                return false;
            }

            Point startPoint = allPoints[0];
            HashSet<Point> linkPoints = new HashSet<Point>
            {
                startPoint
            };
            // Gathers every number reachable through lines from the first. The board is linked
            // when that set is as large as numberValueDict, whose size the check above tied to the
            // number count.
            FindLinkPoint(startPoint, ref linkPoints);

            if (linkPoints.Count != numberValueDict.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first walk: from point it follows each direction in which point itself has a line,
        /// to the nearest number two or more cells away, skipping numbers already in the set. The
        /// recursion depth grows with the length of the chain.
        /// </summary>
        private void FindLinkPoint(Point point, ref HashSet<Point> linkPoints)
        {
            Point leftPoint = FindLeftPoint(point.x, point.y);
            if (leftPoint != null && HasLine(point, Direction.Left) && !linkPoints.Contains(leftPoint))
            {
                linkPoints.Add(leftPoint);
                FindLinkPoint(leftPoint, ref linkPoints);
            }
            Point topPoint = FindTopPoint(point.x, point.y);
            if (topPoint != null && HasLine(point, Direction.Top) && !linkPoints.Contains(topPoint))
            {
                linkPoints.Add(topPoint);
                FindLinkPoint(topPoint, ref linkPoints);
            }
            Point rightPoint = FindRightPoint(point.x, point.y);
            if (rightPoint != null && HasLine(point, Direction.Right) && !linkPoints.Contains(rightPoint))
            {
                linkPoints.Add(rightPoint);
                FindLinkPoint(rightPoint, ref linkPoints);
            }
            Point bottomPoint = FindBottomPoint(point.x, point.y);
            if (bottomPoint != null && HasLine(point, Direction.Bottom) && !linkPoints.Contains(bottomPoint))
            {
                linkPoints.Add(bottomPoint);
                FindLinkPoint(bottomPoint, ref linkPoints);
            }
        }

        /// <summary>
        /// Veto hook for DeleteLine; this default allows every line.
        /// </summary>
        protected virtual bool CanLineBeDeleted(GameObject lineObj)
        {
            return true;
        }

        /// <summary>
        /// Called on a tap in delete mode, before the delete is tried and whether or not a line is
        /// then removed.
        /// </summary>
        protected virtual void OnLineDeletedByClick()
        {

        }

        /// <summary>
        /// Called when a press lands on a number, after the preview starts and before the candidate
        /// ends are found.
        /// </summary>
        protected virtual void OnNumberTapDown()
        {

        }

        /// <summary>
        /// Indices run down y first: x is index / cellSize and y the remainder. Example: cellSize 5
        /// and index 7 give (1,2).
        /// </summary>
        public Point IndexToPoint(int index)
        {
            int horValue = index / cellSize;
            int verValue = index % cellSize;
            return new Point(horValue, verValue);
        }

        /// <summary>
        /// World centre of a cell; valid only after CalculateSize and for points inside the grid.
        /// </summary>
        public Vector3 PointPosition(Point point)
        {
            return itemPositionArray[point.x, point.y];
        }

        public void AddLockPoint(Point point)
        {
            // A locked cell cannot start a drag and ends any drag that enters it; ClearItems also
            // empties the set.
            lockPoints.Add(point);
        }

        public void RemoveLockPoint(Point point)
        {
            lockPoints.Remove(point);
        }

        protected bool IsPointLocked(Point point)
        {
            return lockPoints.Contains(point);
        }

        public void ClearLockPoints()
        {
            lockPoints.Clear();
        }
    }
}
