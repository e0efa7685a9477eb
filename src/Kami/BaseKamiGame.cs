/*
 * Builds and runs a triangle-grid coloring board. On Start it sizes a square from the screen
 * aspect ratio and shifts it by gravity. It then lays out columns of interlocking triangle items,
 * with half triangles in the first and last rows, and draws separator lines over them. In Update,
 * a click on an allowed item flood-fills the connected region sharing its original color and drops
 * that region below the mask while the mask grows a CurrentColor circle from the click point; when
 * the animation finishes it recolors the region and raises it again. Each accepted click is pushed
 * on a step stack and reported through OnUserStepChanged, and subclasses steer play through
 * CanPlay, the alive-point list and the virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Kami
{

    public class BaseKamiGame : MonoBehaviour
    {
        public GameObject squareBg;
        public GameObject itemPrefab;
        public GameObject itemHalfPrefab;
        /// <summary>
        /// Fraction applied to the world x of the screen's top-right corner, then doubled, to get
        /// the board width; CalculateSquareWidth never raises it and only lowers it on screens
        /// wider than 9:16.
        /// </summary>
        public float squarePercentOfScreen;
        public float squarePadding;
        public float itemMargin;
        public KamiMask kamiMask;
        /// <summary>
        /// Reference sorting order for the board: idle items draw at this + 1, items waiting for a
        /// recolor at this - 1 so the mask circle draws over them, and lines at this + 2 above
        /// both.
        /// </summary>
        public int maskSortingOrder;

        public GameObject linePrefab;
        public Color lineColor;
        public float lineWidth;
        /// <summary>
        /// Only read when gravity is not Center; it keeps the shifted board this share of the
        /// screen-corner x away from the screen edge.
        /// </summary>
        public float paddingPercentOfScreen;
        public KamiGravity gravity;

        public KamiConfigs kamiConfigs;

        /// <summary>
        /// Number of triangle columns; each column boundary gets a vertical separator line.
        /// </summary>
        protected int horizontalSize = 10;
        /// <summary>
        /// Counts full-height rows; GetVerticalItemCount turns it into 2 * verticalSize + 1 item
        /// rows, so 14 gives 29 rows, the first and last made of half triangles.
        /// </summary>
        protected int verticalSize = 14;

        protected int verticalItemCount;
        protected Rect squareRect;
        protected float itemWidth;
        protected float itemHeight;
        protected float itemScale;

        /// <summary>
        /// World-space centers indexed [column, row], filled once by InitItemPosition and sized
        /// exactly like itemArray.
        /// </summary>
        Vector2[,] itemPositionArray;
        protected KamiItem[,] itemArray;

        /// <summary>
        /// One entry per accepted click, pushed when the click is accepted rather than when its
        /// animation ends.
        /// </summary>
        protected Stack<KamiUserStep> userSteps = new Stack<KamiUserStep>();
        /// <summary>
        /// Consulted only while IsAllPointAlive is false; then only these points accept clicks.
        /// </summary>
        private List<Point> alivePoints = new List<Point>();

        /// <summary>
        /// Decimal places kept when rounding layout values, e.g. 0.123456 becomes 0.1235.
        /// </summary>
        const int ROUND = 4;
        protected int itemLayer;

        /// <summary>
        /// Builds the whole board here, so itemArray, positions and squareRect exist only after
        /// Start; itemLayer must be cached before any click raycast uses it.
        /// </summary>
        protected virtual void Start()
        {
            itemLayer = itemPrefab.layer;
            CalculateSize();
            IsAllPointAlive = true;
        }

        protected virtual void Update()
        {
            if (!CanPlay()) return;
            // Clicks on uGUI elements or on an active IMGUI control are ignored, so pressing a
            // button does not also paint the board.
            if (EventSystem.current.IsPointerOverGameObject() || GUIUtility.hotControl != 0) return;
            // No new click is accepted while the mask reports a running animation.
            if (kamiMask.IsAnimRunning) return;

            if (Input.GetMouseButtonDown(0))
            {
                KamiItem item = FindTouchedKamiItem();
                // Rejects misses, points outside the alive set, clicks that would repaint a region
                // with the color it already has, and cells holding the holder color, which
                // SetItemColors locks.
                if (item != null && IsPointAlive(item.Point) && item.OriginalColor != CurrentColor && item.OriginalColor != kamiConfigs.holderColor)
                {
                    List<KamiItem> itemList = FindItemBySameColor(item);
                    // The region drops below the mask's sorting order so the growing circle is
                    // drawn over it until the callback runs.
                    ChangeKamiOrder(itemList, GetKamiItemSortingOrder(false));
                    kamiMask.SetCircleColor(CurrentColor);
                    kamiMask.SetCirclePosition(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    // When the circle animation completes, the region takes the mask's color,
                    // returns above the mask and the subclass hook is called.
                    kamiMask.StartZoomInCircle(kamiConfigs.circleAnimationCurve, () =>
                    {
                        ChangeKamiColor(itemList, kamiMask.CurrentColor);
                        ChangeKamiOrder(itemList, GetKamiItemSortingOrder(true));
                        OnKamiItemColorAnimDone();
                    });
                    // Records the clicked seed point and the color at click time, which is enough
                    // to replay the flood fill from that point.
                    var userStep = new KamiUserStep { color = CurrentColor, point = item.Point };
                    userSteps.Push(userStep);
                    OnUserStepChanged(userSteps.Count);
                }
            }
        }

        private float squareScale;

        protected float screenPadding;
        /// <summary>
        /// Order matters: the transform is moved first, squareRect is then derived from the new
        /// position, and positions, items and lines are all built from squareRect.
        /// </summary>
        private void CalculateSize()
        {
            float squareWidth = CalculateSquareWidth();

            float deltaX = 0f;

            if (gravity == KamiGravity.Center) // All the things are already in the center
            {
                deltaX = 0f;
            }
            else
            {
                // padding of screen
                var screenSize = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
                this.screenPadding = screenSize.x * paddingPercentOfScreen;
                // Example: screen-corner x 5, board width 8, padding 0.25 gives deltaX = 5 - 4 -
                // 0.25 = 0.75, so a board starting at x = 0 ends with its right edge at 4.75; Left
                // gravity uses -0.75 instead.
                deltaX = screenSize.x - squareWidth / 2f - this.screenPadding;

                if (gravity == KamiGravity.Left)
                {
                    deltaX = -deltaX;
                }
            }

            // The shift is added to the current x, so the object's starting x acts as an offset on
            // top of the gravity placement.
            transform.position = new Vector2(transform.position.x + deltaX, transform.position.y);

            var worldSize = itemPrefab.GetComponent<SpriteRenderer>().sprite.bounds.size;
            // Height-to-width ratio of the item sprite; every cell keeps this shape.
            var ratio = worldSize.y / worldSize.x;

            // cell layout
            itemWidth = (squareWidth - squarePadding * 2 - itemMargin * (horizontalSize - 1)) / horizontalSize;
            itemWidth = (float)Math.Round(itemWidth, ROUND);
            itemHeight = itemWidth * ratio;
            itemHeight = (float)Math.Round(itemHeight, ROUND);

            // Uniform scale that makes the prefab sprite exactly itemWidth wide; height follows
            // from the sprite's own ratio.
            itemScale = itemWidth / worldSize.x;
            // Simplifies to verticalSize item heights plus two margins per full row plus both
            // paddings, e.g. 14 heights, 28 margins and 2 paddings for the default size.
            float squareHeight = itemHeight * verticalSize + itemMargin * ((verticalSize - 1) * 2 + 2) + squarePadding * 2;

            squareBg.GetComponent<SpriteRenderer>().size = new Vector2(squareWidth, squareHeight);

            // actual rect
            var squareInnerWidth = squareWidth - squarePadding * 2;
            var squareInnerHeight = squareHeight - squarePadding * 2;
            float rectOriginX = transform.position.x - squareInnerWidth / 2;
            float rectOriginY = transform.position.y - squareInnerHeight / 2;
            // Inner rect centered on the moved transform with the padding removed; hit testing,
            // the mask, item positions and line placement all use it.
            squareRect = new Rect(rectOriginX, rectOriginY, squareInnerWidth, squareInnerHeight);
            kamiMask.SetGameRect(squareRect);

            InitItemPosition(itemWidth, itemHeight);
            InitKamiItems();
            InitLineItems();
        }

        private float CalculateSquareWidth()
        {
            // 0.5625 is 9:16, a portrait screen; narrower screens keep the full
            // squarePercentOfScreen.
            float baseAspectRatio = 0.5625f; // base aspect ratio(width / height)
            float currentAspectRatio = (float)Screen.width / (float)Screen.height;
            this.squareScale = squarePercentOfScreen;

            if (baseAspectRatio < currentAspectRatio)
            {
                // Example: a 3:4 screen (0.75) gives diff = 0.1875 / 0.5625 = 0.333, scale = 0.667
                // * pct, then the 20% lerp back toward pct gives about 0.733 * pct.
                float aspectRatioDiff = (currentAspectRatio - baseAspectRatio) / baseAspectRatio;
                this.squareScale = (1 - aspectRatioDiff) * squarePercentOfScreen;
                this.squareScale = Mathf.Lerp(this.squareScale, squarePercentOfScreen, 0.2f);
            }
            
            // Caps the scale so a computed value above the configured percentage is never used.
            if (this.squareScale >= this.squarePercentOfScreen)
            {
                this.squareScale = this.squarePercentOfScreen;
            }

            var worldSize = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
            // Doubled because the corner x is measured from the world origin; with a camera
            // centered on x = 0 this is squareScale of the full visible width.
            float width = worldSize.x * this.squareScale * 2;
            return width;
        }

        private void InitItemPosition(float itemWidth, float itemHeight)
        {
            // Cell rows overlap by half an item height because neighboring triangles interlock
            // point to base.
            verticalItemCount = GetVerticalItemCount();

            itemPositionArray = new Vector2[horizontalSize, verticalItemCount];

            // Column centers start half an item in from the rect's left edge; rows start at its
            // bottom edge.
            float originX = squareRect.x + itemWidth / 2;
            float originY = squareRect.y;

            for (int x = 0; x < horizontalSize; x++)
            {
                for (int y = 0; y < verticalItemCount; y++)
                {
                    float cellX = x * (itemWidth + itemMargin);
                    float cellY = y * (itemHeight / 2 + itemMargin);

                    // The half triangles in the first and last rows move a quarter item height
                    // toward the interior so they sit flush with the rect edges.
                    if (y == 0)
                    {
                        cellY += itemHeight / 4;
                    }
                    else if (y == verticalItemCount - 1)
                    {
                        cellY -= itemHeight / 4;
                    }

                    var realX = (float)Math.Round(originX + cellX, ROUND);
                    var realY = (float)Math.Round(originY + cellY, ROUND);

                    itemPositionArray[x, y] = new Vector2(realX, realY);
                }
            }
        }

        private int GetVerticalItemCount()
        {
            return verticalSize * 2 + 1;
        }

        /// <summary>
        /// Items are created in the same [x, y] order as the positions, and each item's Point is
        /// its own array index, so item.Point always indexes itemArray and itemPositionArray.
        /// </summary>
        private void InitKamiItems()
        {
            itemArray = new KamiItem[horizontalSize, verticalItemCount];

            for (int x = 0; x < horizontalSize; x++)
            {
                for (int y = 0; y < verticalItemCount; y++)
                {
                    if (y == 0)
                    {
                        Vector3 rotation;
                        // First-row half triangles alternate by column parity: even columns are
                        // mirrored by a 180° turn about Y.
                        if (x % 2 == 0)
                        {
                            rotation = new Vector3(0, 180, 0);
                        }
                        else
                        {
                            rotation = new Vector3(0, 0, 0);
                        }

                        itemArray[x, y] = AddHalfKamiItem(itemPositionArray[x, y], rotation);
                    }
                    else if (y == verticalItemCount - 1)
                    {
                        Vector3 rotation;
                        // Last-row half triangles alternate by column parity as well, using a Z
                        // turn on even columns and an X flip on odd ones.
                        if (x % 2 == 0)
                        {
                            rotation = new Vector3(0, 0, 180);
                        }
                        else
                        {
                            rotation = new Vector3(180, 0, 0);
                        }

                        itemArray[x, y] = AddHalfKamiItem(itemPositionArray[x, y], rotation);
                    }
                    else
                    {
                        float zDegree;
                        // Full triangles alternate in a checkerboard by parity, e.g. (1, 2) has
                        // differing parity and stays at 0°, while (2, 2) matches and turns 180°,
                        // so every neighbor faces the opposite way.
                        if (x % 2 != y % 2)
                        {
                            zDegree = 0;
                        }
                        else
                        {
                            zDegree = 180;
                        }

                        itemArray[x, y] = AddKamiItem(itemPositionArray[x, y], zDegree);
                    }

                    itemArray[x, y].Point = new Point(x, y);
                    itemArray[x, y].RefreshShadow();
                }
            }
        }

        /// <summary>
        /// Full-triangle item: parented to the board, scaled to the cell, rotated about Z only and
        /// started above the mask.
        /// </summary>
        private KamiItem AddKamiItem(Vector2 position, float zDegree)
        {
            var itemGo = Instantiate(itemPrefab, position, Quaternion.identity);
            itemGo.transform.SetParent(this.transform);
            itemGo.transform.localScale = Vector3.one * itemScale;
            itemGo.transform.eulerAngles = new Vector3(0, 0, zDegree);
            KamiItem item = itemGo.GetComponent<KamiItem>();
            item.SortingOrder = GetKamiItemSortingOrder(true);
            item.IsHalfTriangle = false;

            return item;
        }

        /// <summary>
        /// Half-triangle item: like AddKamiItem, but takes a full Euler rotation so it can be
        /// mirrored about X or Y.
        /// </summary>
        private KamiItem AddHalfKamiItem(Vector2 position, Vector3 rotation)
        {
            var itemGo = Instantiate(itemHalfPrefab, position, Quaternion.identity);
            itemGo.transform.SetParent(this.transform);
            itemGo.transform.localScale = Vector3.one * itemScale;
            itemGo.transform.eulerAngles = rotation;
            KamiItem item = itemGo.GetComponent<KamiItem>();
            item.SortingOrder = GetKamiItemSortingOrder(true);
            item.IsHalfTriangle = true;

            return item;
        }


        /// <summary>
        /// Outlines squareRect in green in the editor; before Start the rect is still its default
        /// value.
        /// </summary>
        private void OnDrawGizmos()
        {
            DrawSquareRect();
        }

        private void DrawSquareRect()
        {
            float rectX1 = squareRect.x;
            float rectY1 = squareRect.y;
            float rectX2 = rectX1 + squareRect.width;
            float rectY2 = rectY1 + squareRect.height;
            Vector3 leftTop = new Vector3(rectX1, rectY2, 0);
            Vector3 rightTop = new Vector3(rectX2, rectY2, 0);
            Vector3 rightBottom = new Vector3(rectX2, rectY1, 0);
            Vector3 leftBottom = new Vector3(rectX1, rectY1, 0);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(leftTop, rightTop);
            Gizmos.DrawLine(rightTop, rightBottom);
            Gizmos.DrawLine(rightBottom, leftBottom);
            Gizmos.DrawLine(leftBottom, leftTop);
        }

        /// <summary>
        /// Paints every item directly; unlike SetItemColors it neither locks nor resets any item.
        /// </summary>
        protected void FillItemWithColor(Color color)
        {
            for (int x = 0; x < itemArray.GetLength(0); x++)
            {
                for (int y = 0; y < itemArray.GetLength(1); y++)
                {
                    itemArray[x, y].SetSpriteColor(color);
                }
            }
        }

        protected bool IsPositionInRect(Vector2 position)
        {
            return squareRect.Contains(position);
        }

        /// <summary>
        /// The rect check skips physics for clicks outside the inner board; the zero-direction
        /// raycast works as a point query at the click, limited to the items' layer.
        /// </summary>
        protected KamiItem FindTouchedKamiItem()
        {
            Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (IsPositionInRect(mouseWorldPoint))
            {
                RaycastHit2D raycast = Physics2D.Raycast(mouseWorldPoint, Vector2.zero, Mathf.Infinity, 1 << itemLayer);
                if (raycast.collider != null)
                {
                    // GetComponent yields null when the hit object has no KamiItem, which Update
                    // treats as a miss.
                    return raycast.collider.gameObject.GetComponent<KamiItem>();
                }
            }

            return null;
        }

        // Line Item
        private void InitLineItems()
        {
            // No lines
            if (Mathf.Approximately(lineWidth, 0))
            {
                // A line width of about zero creates no line objects at all.
                return;
            }

            // Draws vertical separators in the middle of each column gap, then four diagonal
            // families: rising from the left edge, rising from the bottom edge at every second
            // column boundary, falling from the left edge, and falling from the top edge at every
            // second column boundary.
            float x = squareRect.x; // left edge x
            float y = squareRect.y; // bottom edge y
            float maxMidHeight = squareRect.height;

            // middle up down lines
            for (int h = 1; h < horizontalSize; h++)
            {
                // Middle of the gap after column h, e.g. h = 1 gives itemWidth + itemMargin / 2;
                // 10 columns give 9 lines.
                float startPosX = (itemWidth + itemMargin) * h - itemMargin / 2;
                Vector2 start1 = new Vector2(x + startPosX, y + maxMidHeight);
                Vector2 end1 = new Vector2(x + startPosX, y);
                AddLineItem(start1, end1);
            }

            // Caps the height of a diagonal; horizontalSize / 2 is integer division, so 10 columns
            // give 5 full-row pitches minus half a margin.
            float singleHeight = (itemHeight + itemMargin * 2) * (horizontalSize / 2) - itemMargin / 2;
            float maxWidth = squareRect.width;

            // sides left right lines
            for (int v = 0; v < verticalSize; v++)
            {
                // Full-row pitch is itemHeight + 2 * itemMargin, the same pitch used for
                // squareHeight, so each start lands on a row boundary.
                float startPosY = y + (itemHeight + itemMargin * 2) * v;

                int remainCount = verticalSize - v;
                // Each diagonal spans two columns per full row it climbs, capped at the rect
                // width.
                float width1 = (itemWidth + itemMargin) * 2 * remainCount - itemMargin / 2;
                width1 = Mathf.Min(width1, maxWidth);

                float height = (itemHeight + itemMargin * 2) * remainCount;
                height = Mathf.Min(height, singleHeight);

                Vector2 start1 = new Vector2(x, startPosY);
                Vector2 end1 = new Vector2(x + width1, startPosY + height);
                AddLineItem(start1, end1);
            }

            for (int h = 2; h < horizontalSize; h += 2)
            {
                float startPosX = x + (itemWidth + itemMargin) * h - itemMargin / 2;
                float endPosX = x + maxWidth;
                // Whole item widths left to the right edge, floored; the line rises one row per
                // two columns. Example: width 8, itemWidth 0.715, margin 0.05, h = 2 starts at
                // 1.505, leaves 6.495 / 0.715 → 9, so vCount is 4.
                int hCount = (int)((endPosX - startPosX) / itemWidth);
                int vCount = hCount / 2;

                float height = vCount * itemHeight;
                height += vCount * itemMargin * 2;

                Vector2 start2 = new Vector2(startPosX, y);
                Vector2 end2 = new Vector2(endPosX, y + height);
                AddLineItem(start2, end2);
            }

            // The range 1..verticalSize makes the starts run from the first row boundary up to the
            // top edge, mirroring the rising family.
            for (int v = 1; v <= verticalSize; v++)
            {
                float startPosY = y + (itemHeight + itemMargin * 2) * v;

                float width1 = (itemWidth + itemMargin) * 2 * v - itemMargin / 2;
                width1 = Mathf.Min(width1, maxWidth);

                float height = (itemHeight + itemMargin * 2) * v;
                height = Mathf.Min(height, singleHeight);

                Vector2 start1 = new Vector2(x, startPosY);
                Vector2 end1 = new Vector2(x + width1, startPosY - height);
                AddLineItem(start1, end1);
            }

            for (int h = 2; h < horizontalSize; h += 2)
            {
                float startPosX = x + (itemWidth + itemMargin) * h - itemMargin / 2;
                float endPosX = x + maxWidth;
                // Mirror of the bottom-edge family: these start on the top edge and descend by the
                // same vCount rows.
                float endPosY = y + squareRect.height;

                int hCount = (int)((endPosX - startPosX) / itemWidth);
                int vCount = hCount / 2;

                float height = vCount * itemHeight;
                height += vCount * itemMargin * 2;

                Vector2 start2 = new Vector2(startPosX, endPosY);
                Vector2 end2 = new Vector2(endPosX, endPosY - height);
                AddLineItem(start2, end2);
            }
        }

        /// <summary>
        /// Line objects are children of the board and sort above both item orders.
        /// </summary>
        private KamiLineItem AddLineItem(Vector2 startPosition, Vector2 endPosition)
        {
            var lineItemGo = Instantiate(linePrefab, this.transform);
            KamiLineItem lineItem = lineItemGo.GetComponent<KamiLineItem>();
            lineItem.SetLineWidth(lineWidth);
            lineItem.SetPositions(new Vector3[] { startPosition, endPosition });
            lineItem.SortingOrder = GetLineItemSortingOrder();
            lineItem.SetLineColor(lineColor);

            return lineItem;
        }

        #region AutoCalculate

        /// <summary>
        /// True means above the mask (the idle state); false means below it, which is used while
        /// the mask animates over a region.
        /// </summary>
        private int GetKamiItemSortingOrder(bool active)
        {
            if (active)
            {
                return maskSortingOrder + 1;
            }
            else
            {
                return maskSortingOrder - 1;
            }
        }

        private int GetLineItemSortingOrder()
        {
            return maskSortingOrder + 2;
        }
        #endregion

        #region KamiApi
        /// <summary>
        /// Color the next click paints; Update also compares against it to reject clicks that would
        /// change nothing.
        /// </summary>
        public Color CurrentColor { get; set; }
        #endregion

        #region DataConvert
        /// <summary>
        /// 将坐标Point转换为Int索引
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public int PointToIndex(Point point)
        {
            // Column-major index, e.g. with 29 rows point (2, 5) gives 2 * 29 + 5 = 63, the same
            // position that point's color has in GetItemColors.
            return point.x * verticalItemCount + point.y;
        }

        /// <summary>
        /// 将索引Int转换为坐标Point (Reverse of pointToIndex)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Point IndexToPoint(int index)
        {
            // Inverse of PointToIndex: 63 / 29 = 2 and 63 % 29 = 5 give (2, 5).
            int x = index / verticalItemCount;
            int y = index % verticalItemCount;

            return new Point(x, y);
        }
        #endregion

        #region GameLogic
        protected Vector3 PointToPosition(Point point)
        {
            // The stored Vector2 widens to a Vector3 with z = 0.
            return itemPositionArray[point.x, point.y];
        }

        protected KamiItem PointToItem(Point point)
        {
            return itemArray[point.x, point.y];
        }

        /// <summary>
        /// Returns the seed first, then every item reachable through edges that share its
        /// OriginalColor, gathered depth-first by recursion.
        /// </summary>
        protected List<KamiItem> FindItemBySameColor(KamiItem kamiItem)
        {
            List<KamiItem> itemList = new List<KamiItem>();
            itemList.Add(kamiItem);

            FindAroundItems(kamiItem, itemList);

            return itemList;
        }

        private void FindAroundItems(KamiItem kamiItem, List<KamiItem> itemList)
        {
            // Each item checks up to three neighbors: the ones above and below always, plus one
            // horizontal neighbor chosen by IsPointToLeft.
            KamiItem otherItem = FindTopWithSameColor(kamiItem);
            SafeFillItemList(otherItem, itemList);

            otherItem = FindBottomWithSameColor(kamiItem);
            SafeFillItemList(otherItem, itemList);

            otherItem = FindRightWithSameColor(kamiItem);
            SafeFillItemList(otherItem, itemList);

            otherItem = FindLeftWithSameColor(kamiItem);
            SafeFillItemList(otherItem, itemList);
        }

        private void SafeFillItemList(KamiItem kamiItem, List<KamiItem> itemList)
        {
            // The Contains check keeps duplicates out and ends the recursion; depth can reach the
            // region size, up to the whole grid (290 items by default).
            if (kamiItem != null && !itemList.Contains(kamiItem))
            {
                itemList.Add(kamiItem);
                FindAroundItems(kamiItem, itemList);
            }
        }

        private KamiItem FindTopWithSameColor(KamiItem kamiItem)
        {
            Point point = kamiItem.Point;
            int searchY = point.y + 1;
            // Row bounds check; the top row has no upper neighbor.
            if (searchY < itemArray.GetLength(1) && kamiItem.OriginalColor == itemArray[point.x, searchY].OriginalColor)
            {
                return itemArray[point.x, searchY];
            }

            return null;
        }

        private KamiItem FindBottomWithSameColor(KamiItem kamiItem)
        {
            Point point = kamiItem.Point;
            int searchY = point.y - 1;
            if (searchY >= 0 && kamiItem.OriginalColor == itemArray[point.x, searchY].OriginalColor)
            {
                return itemArray[point.x, searchY];
            }

            return null;
        }

        private KamiItem FindLeftWithSameColor(KamiItem kamiItem)
        {
            // Items with IsPointToLeft set never search left; only the others do.
            if (kamiItem.IsPointToLeft)
            {
                return null;
            }

            Point point = kamiItem.Point;
            int searchX = point.x - 1;
            if (searchX >= 0 && kamiItem.OriginalColor == itemArray[searchX, point.y].OriginalColor)
            {
                return itemArray[searchX, point.y];
            }

            return null;
        }

        private KamiItem FindRightWithSameColor(KamiItem kamiItem)
        {
            // Mirror of FindLeftWithSameColor: only items with IsPointToLeft set search right.
            if (!kamiItem.IsPointToLeft)
            {
                return null;
            }
            Point point = kamiItem.Point;
            int searchX = point.x + 1;
            if (searchX < itemArray.GetLength(0) && kamiItem.OriginalColor == itemArray[searchX, point.y].OriginalColor)
            {
                return itemArray[searchX, point.y];
            }

            return null;
        }


        private void ChangeKamiOrder(List<KamiItem> items, int sortingOrder)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SortingOrder = sortingOrder;
            }
        }

        private void ChangeKamiColor(List<KamiItem> items, Color color)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetSpriteColor(color);
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// 获取当前关卡地图颜色集合，传给服务器
        /// </summary>
        /// <returns></returns>
        public List<Color> GetItemColors()
        {
            // Column-major, so list position i holds the color of IndexToPoint(i); it reads
            // OriginalColor, not the displayed sprite color.
            int realHorizontalSize = itemArray.GetLength(0);
            int realVerticalSize = itemArray.GetLength(1);
            List<Color> colors = new List<Color>();
            for (int x = 0; x < realHorizontalSize; x++)
            {
                for (int y = 0; y < realVerticalSize; y++)
                {
                    colors.Add(itemArray[x, y].OriginalColor);
                }
            }
            return colors;
        }

        /// <summary>
        /// 设置当前关卡地图颜色集合
        /// </summary>
        /// <param name="colors"></param>
        public void SetItemColors(List<Color> colors)
        {
            int realHorizontalSize = itemArray.GetLength(0);
            int realVerticalSize = itemArray.GetLength(1);
            int index = 0;
            for (int x = 0; x < realHorizontalSize; x++)
            {
                for (int y = 0; y < realVerticalSize; y++)
                {
                    // Consumes entries in the same order GetItemColors writes them; the list needs
                    // at least one entry per item or the indexer throws, and extra entries are
                    // ignored.
                    Color color = colors[index++];
                    itemArray[x, y].SetSpriteColor(color);
                    // Holder-colored cells are locked and Update also refuses to paint them; every
                    // other cell is reset.
                    if (color == kamiConfigs.holderColor)
                    {
                        itemArray[x, y].LockItem();
                    }
                    else
                    {
                        itemArray[x, y].ResetItem();
                    }
                }
            }
        }
        #endregion

        #region UserStep
        /// <summary>
        /// 清空玩家的操作记录
        /// </summary>
        public void ClearUserStep()
        {
            // Notifies subclasses with a count of 0.
            this.userSteps.Clear();
            OnUserStepChanged(this.userSteps.Count);
        }

        /// <summary>
        /// 当染色动画结束
        /// </summary>
        protected virtual void OnKamiItemColorAnimDone()
        {
        }
        /// <summary>
        /// 当玩家的操作记录数变化时
        /// </summary>
        /// <param name="stepCount"></param>
        protected virtual void OnUserStepChanged(int stepCount)
        {
        }
        #endregion

        #region CanPlay

        /// <summary>
        /// 是否可以进行点击
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanPlay()
        {
            // Subclasses override this to block clicks, for example while a level is not active.
            return true;
        }
        #endregion

        #region AlivePoints

        protected bool HasUserStep()
        {
            return this.userSteps.Count == 0 ? false : true;
        }

        /// <summary>
        /// 是否所有的Point都有效
        /// </summary>
        protected bool IsAllPointAlive { get; set; }


        /// <summary>
        /// Appends without removing duplicates; the list only matters once IsAllPointAlive is
        /// false.
        /// </summary>
        protected void AddAlivePoint(List<Point> list)
        {
            this.alivePoints.AddRange(list);
        }

        protected void ClearAlivePoints()
        {
            this.alivePoints.Clear();
        }

        /// <summary>
        /// 坐标点是否有效,是否可以被选中
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool IsPointAlive(Point point)
        {
            // With IsAllPointAlive true every point passes; otherwise the point must be in
            // alivePoints.
            return IsAllPointAlive || this.alivePoints.Contains(point);
        }
        #endregion

    

        #region ResetAll

        /// <summary>
        /// Resets the mask and step stack and reopens every point; the alivePoints list and board
        /// colors are left as they are.
        /// </summary>
        protected void ResetAllData()
        {
            this.kamiMask.ResetMask();
            this.ClearUserStep();
            this.IsAllPointAlive = true;
        }
        #endregion
    }
}
