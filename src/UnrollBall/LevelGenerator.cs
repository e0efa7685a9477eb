/*
 * Drives the level editor on a square grid. GeneratePoint picks a random start cell, and FindPath
 * grows a random walk from it until the path holds pathPointCount cells. FillEmptyCell then puts
 * decoy or placeholder tiles into part of the leftover cells, and ShufflePointsOnPath scrambles
 * tiles by sliding each blank into neighbouring tiles. itemValueArray is the shared grid of tile
 * values, with 0 meaning blank, and itemObjectArray holds the matching scene objects. pathHints
 * keeps a snapshot of the solved grid and lockPoints holds the cells that never move;
 * GenerateLevelData packs both with the current grid into a level. The flags below enforce the
 * order: generate, path, fill, shuffle.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UnrollBall
{
    public class LevelGenerator : UnrollBallBaseGame
    {
        //用于临时填充的空单元数
        public int emptyCellCount;
        //寻路结果的点个数
        public int pathPointCount;
        //添加的干扰单元个数
        public int distractionCount;
        /// <summary>
        /// Shared message label, shown by ShowToast and hidden again by HideToast.
        /// </summary>
        public Text toast;

        /// <summary>
        /// True while PathCoroutine runs; FindPath, FillEmptyCell and ShufflePointsOnPath refuse to
        /// act while it is set.
        /// </summary>
        private bool isPathFinding;
        /// <summary>
        /// True for the whole ShufflePointCorutine, so a second shuffle cannot start over a running
        /// one.
        /// </summary>
        private bool isShuffling;
        /// <summary>
        /// Set when a shuffle completes and reset by GeneratePoint and PathCoroutine. While it is
        /// true FillEmptyCell refuses, so tiles are never added to a scrambled board.
        /// </summary>
        private bool hasShuffed;
        //暂存寻路结果，保存数据时要用
        private List<int> pathHints = new List<int>();
        //填充空单元时产生的点
        private List<Point> tempFillPoints = new List<Point>();

        protected override void Start()
        {
            base.Start();
            CaclulateSize();
        }

        protected override void Update()
        {
            base.Update();
            // Right mouse button toggles a manual lock, but only when TouchPointInRect returns
            // true and supplies the clicked cell.
            if (Input.GetMouseButtonDown(1))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Point point;
                if (TouchPointInRect(mousePos, out point))
                {
                    AddOrRemoveLock(point);
                }
            }
        }

        /// <summary>
        /// 先生成一个起始点，清空其它点
        /// </summary>
        public void GeneratePoint()
        {
            if (isShuffling)
            {
                ShowToast("正在打乱...");
                return;
            }
            // Clears every tile, the stored hints and the fill points before placing the new
            // start, so each call begins on an empty board.
            ClearData();
            int allCount = cellSize * cellSize;
            //随机生成索引
            int randomIndex = UnityEngine.Random.Range(0, allCount);
            Point point1 = IndexToPoint(randomIndex);
            SetupStartPoint(point1);
            // A new start invalidates any earlier shuffle, so filling is allowed again.
            hasShuffed = false;
        }

        /// <summary>
        /// 设置起始点物块
        /// </summary>
        /// <param name="point"></param>
        void SetupStartPoint(Point point)
        {
            startPoint = point;
            GameObject obj1 = AddItem(point);
            SquareItem.SetupStart(obj1);
        }

        /// <summary>
        /// 要清的所有点
        /// </summary>
        void ClearData()
        {
            ClearItems();
            pathHints.Clear();
            tempFillPoints.Clear();
        }

        public void FindPath()
        {
            if (isPathFinding)
            {
                ShowToast("正在寻路...");
                return;
            }
            if (isShuffling)
            {
                ShowToast("正在打乱...");
                return;
            }
            // startPoint is set by GeneratePoint, so a path needs a generated start first.
            if (startPoint == null)
            {
                ShowToast("请先生成点");
                return;
            }
            StartCoroutine(PathCoroutine());
        }

        IEnumerator PathCoroutine()
        {
            // Each attempt starts from a board holding only the start tile: locks, previous fill
            // points and every other tile are discarded first.
            isPathFinding = true;
            hasShuffed = false;
            lockPoints.Clear();
            tempFillPoints.Clear();
            DestroyOtherPointObject();
            //寻路起点就是StartPoint
            Point point = startPoint;
            Point nextPoint;
            bool pathSuccess = false;
            //使用C#的集合类型存储路径点
            List<Point> pointList = new List<Point>();
            //每一步骤，都将所寻得的路径点添加到物块列表中
            pointList.Add(startPoint);
            // Steps to one random free neighbour at a time. The loop ends when the list reaches
            // pathPointCount cells, counting the start, or at a dead end. With pathPointCount 6
            // that is the start plus five steps, and the sixth cell becomes the end.
            while (true)
            {
                //寻找point的有效点
                if (generatePathPoint(cellSize, point, out nextPoint))
                {
                    pointList.Add(nextPoint);
                    GameObject newObj = AddItem(nextPoint);
                    point = nextPoint;
                    if (pointList.Count >= pathPointCount)
                    {
                        endPoint = nextPoint;
                        SquareItem.SetupEnd(newObj);
                        pathSuccess = true;
                        break;
                    }
                }
                else
                {
                    break;
                }
            } 
            isPathFinding = false;
            if (pathSuccess)
            {
                LogUtil.Log("Done!!!");
                ShowPath(pointList);
            }
            else
            {
                LogUtil.Log("Failed,Retry...");
                // On a dead end the whole walk is regrown after 0.1 s by invoking FindPath again
                // from the same start point. This repeats until one walk reaches full length.
                Invoke("FindPath", 0.1f);
            }
            // All work happens in one frame; the coroutine yields only to finish.
            yield break;
        }

        void DestroyItems(List<GameObject> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                Destroy(list[i]);
            }
            list.Clear();
        }

        /// <summary>
        /// Undoes an earlier fill: each listed cell's value goes back to 0, its object is
        /// destroyed, and the list is emptied.
        /// </summary>
        void DestroyPointObject(List<Point> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                Point point = list[i];
                itemValueArray[point.x, point.y] = 0;
                GameObject obj = itemObjectArray[point.x, point.y];
                Destroy(obj);
            }
            list.Clear();
        }

        /// <summary>
        /// Resets every cell except startPoint to value 0 and destroys its object, leaving only the
        /// start tile for a new walk.
        /// </summary>
        void DestroyOtherPointObject()
        {
            for (int x = 0; x < cellSize; ++x)
            {
                for (int y = 0; y < cellSize; ++y)
                {
                    if (startPoint.x != x || startPoint.y != y)
                    {
                        itemValueArray[x, y] = 0;
                        GameObject obj = itemObjectArray[x, y];
                        Destroy(obj);
                    }
                }
            }
        }

        /// <summary>
        /// 在point相邻的四个点里随机找可用的点
        /// </summary>
        /// <param name="size"></param>
        /// <param name="point"></param>
        /// <param name="nextPoint"></param>
        /// <returns></returns>
        bool generatePathPoint(int size, Point point, out Point nextPoint)
        {
            // Collects the in-bounds neighbours whose value is still 0; y-1 counts as Up and y+1
            // as Down. For example, at (0,0) only Right and Down can qualify.
            List<Direction> dirList = new List<Direction>();

            if (point.x > 0 && itemValueArray[point.x - 1, point.y] == 0)
            {
                dirList.Add(Direction.Left);
            }

            if (point.x < size - 1 && itemValueArray[point.x + 1, point.y] == 0)
            {
                dirList.Add(Direction.Right);
            }

            if (point.y > 0 && itemValueArray[point.x, point.y - 1] == 0)
            {
                dirList.Add(Direction.Up);
            }

            if (point.y < size - 1 && itemValueArray[point.x, point.y + 1] == 0)
            {
                dirList.Add(Direction.Down);
            }

            // Dead end: no free neighbour, so nextPoint is null and the caller stops the walk.
            if (dirList.Count == 0)
            {
                nextPoint = null;
                return false;
            }

            //随机生成索引
            int randomIndex = UnityEngine.Random.Range(0, dirList.Count);
            // GameUtils.FindNextPoint turns the chosen direction into the neighbouring cell.
            nextPoint = GameUtils.FindNextPoint(point, dirList[randomIndex]);
            return true;
        }

        /// <summary>
        /// 在ui上用线段表示出来，(首尾点要根据位置来确定方向添加Hole,状态的改变会随动画而改变顺序，需要在动画完成回调里遍历item刷新状态)
        /// </summary>
        /// <param name="points"></param>
        void ShowPath(List<Point> points)
        {
            //首位锁住，设置需要的顶点颜色
            ShowLockPoint();
            // Each cell's type comes from its previous and next cells. The first cell has no
            // previous and the last has no next, so GameUtils.DetermineItemType receives null for
            // those. The type is drawn and also written into itemValueArray, which makes every
            // path cell non-zero.
            int count = points.Count;
            for (int i = 0; i < count; ++i)
            {
                Point point = points[i];
                Point nextPoint;
                Point prevPoint;
                if (i == count - 1)
                {
                    nextPoint = null;
                }
                else
                {
                    nextPoint = points[i + 1];
                }
                if (i == 0)
                {
                    prevPoint = null;
                }
                else
                {
                    prevPoint = points[i - 1];
                }
                ItemType type = GameUtils.DetermineItemType(point, prevPoint, nextPoint);
                SquareItem.SetItemType(itemObjectArray[point.x, point.y], type);
                itemValueArray[point.x, point.y] = ((int)type);
            }
            // Snapshots the solved grid as hints right after the path is typed, before any fill or
            // shuffle changes it.
            SaveHints();
        }

        void ShowLockPoint()
        {
            // lockPoints was cleared in PathCoroutine, so here it ends up holding just the start
            // and end until cells are toggled by right-click.
            lockPoints.Add(startPoint);
            lockPoints.Add(endPoint);
            for (int x = 0; x < cellSize; ++x)
            {
                for (int y = 0; y < cellSize; ++y)
                {
                    // Every existing tile has its lock marker and colour switched on or off to
                    // match lockPoints.
                    if (itemObjectArray[x, y] != null)
                    {
                        SquareItem.EnableLock(itemObjectArray[x, y], lockPoints.Contains(new Point(x, y)));
                    }
                }
            }
        }

        /// <summary>
        /// 打乱路径点
        /// </summary>
        public void ShufflePointsOnPath()
        {
            // Refuses unless a start, an end and stored hints exist, no path search is running and
            // no shuffle is in progress.
            if (startPoint == null || endPoint == null)
            {
                ShowToast("请先生成点");
                return;
            }
            if (pathHints.Count == 0)
            {
                ShowToast("请先寻路");
                return;
            }
            if (isPathFinding)
            {
                ShowToast("请等待寻路结束");
                return;
            }
            if (isShuffling)
            {
                ShowToast("正在打乱...");
                return;
            }
            //只打乱路径内的点
            List<Point> pointList = new List<Point>();
            // Gathers the blank cells; each one is walked around the board during the shuffle.
            for (int x = 0; x < cellSize; ++x)
            {
                for (int y = 0; y < cellSize; ++y)
                {
                    if (itemValueArray[x, y] == 0)
                    {
                        pointList.Add(new Point(x, y));
                    }
                }
            }
            // More blanks than emptyCellCount means FillEmptyCell has not yet reduced the board,
            // so shuffling is refused. For example, with emptyCellCount 4 the board may hold at
            // most 4 blanks.
            if (pointList.Count > emptyCellCount)
            {
                ShowToast("请先填充");
                return;
            }
            StartCoroutine(ShufflePointCorutine(pointList));
        }

        /// <summary>
        /// 打乱单个空点
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        IEnumerator ShufflePointCorutine(List<Point> list)
        {
            isShuffling = true;
            const float duration = 0.06f;
            for (int i = 0; i < list.Count; ++i)
            {
                Point emptyPoint = list[i];
                Point prevPoint = null;
                // The int Range excludes 30, so each blank makes 20 to 29 slides. It stops early
                // if it has no legal neighbour.
                int step = UnityEngine.Random.Range(20, 30);
                while (step > 0)
                {
                    Point nextPoint;
                    // Passing prevPoint stops the blank from sliding straight back into the cell
                    // it just left, which would undo the last move.
                    if (FindNextPathPoint(emptyPoint, prevPoint, cellSize, out nextPoint))
                    {
                        // SwapPointValue exchanges the blank with the chosen tile over duration
                        // seconds. The wait below lets each slide's animation finish before the
                        // next one starts.
                        SwapPointValue(emptyPoint, nextPoint, duration);
                        prevPoint = emptyPoint;
                        emptyPoint = nextPoint;
                    }
                    else
                    {
                        break;
                    }
                    --step;
                    yield return new WaitForSeconds(duration);
                }
            }
            isShuffling = false;
            // Once a shuffle has run, FillEmptyCell is blocked until a new start or path is made.
            hasShuffed = true;
        }

        /// <summary>
        /// 在point相邻的四个点里随机找不是prevPoint的点
        /// </summary>
        /// <param name="point"></param>
        /// <param name="prevPoint"></param>
        /// <param name="size"></param>
        /// <param name="nextPoint"></param>
        /// <returns></returns>
        bool FindNextPathPoint(Point point, Point prevPoint, int size, out Point nextPoint)
        {
            // Candidates are in-bounds neighbours with a non-zero value that are neither locked
            // nor equal to prevPoint; when prevPoint is null only the lock test applies. Locked
            // cells, including start and end, therefore never move.
            List<Point> pointList = new List<Point>();

            if (point.x > 0 && itemValueArray[point.x - 1, point.y] != 0)
            {
                Point targetPoint = new Point(point.x - 1, point.y);
                if (prevPoint != null)
                {
                    if (!prevPoint.Equals(targetPoint) && !IsItemLocked(targetPoint))
                    {
                        pointList.Add(targetPoint);
                    }
                }
                else if (!IsItemLocked(targetPoint))
                {
                    pointList.Add(targetPoint);
                }
            }

            if (point.x < size - 1 && itemValueArray[point.x + 1, point.y] != 0)
            {
                Point targetPoint = new Point(point.x + 1, point.y);
                if (prevPoint != null)
                {
                    if (!prevPoint.Equals(targetPoint) && !IsItemLocked(targetPoint))
                    {
                        pointList.Add(targetPoint);
                    }
                }
                else if (!IsItemLocked(targetPoint))
                {
                    pointList.Add(targetPoint);
                }
            }

            if (point.y > 0 && itemValueArray[point.x, point.y - 1] != 0)
            {
                Point targetPoint = new Point(point.x, point.y - 1);
                if (prevPoint != null)
                {
                    if (!prevPoint.Equals(targetPoint) && !IsItemLocked(targetPoint))
                    {
                        pointList.Add(targetPoint);
                    }
                }
                else if (!IsItemLocked(targetPoint))
                {
                    pointList.Add(targetPoint);
                }
            }

            if (point.y < size - 1 && itemValueArray[point.x, point.y + 1] != 0)
            {
                Point targetPoint = new Point(point.x, point.y + 1);
                if (prevPoint != null)
                {
                    if (!prevPoint.Equals(targetPoint) && !IsItemLocked(targetPoint))
                    {
                        pointList.Add(targetPoint);
                    }
                }
                else if (!IsItemLocked(targetPoint))
                {
                    pointList.Add(targetPoint);
                }
            }

            if (pointList.Count == 0)
            {
                nextPoint = null;
                return false;
            }

            int randomIndex = UnityEngine.Random.Range(0, pointList.Count);
            nextPoint = pointList[randomIndex];
            return true;
        }

        /// <summary>
        /// 生成保存的数据
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public bool GenerateLevelData(out UnrollBallLevel level)
        {
            bool isEmpty = true; //是否为空
            int[] itemArray = new int[cellSize * cellSize];
            //先保存item
            int index = 0;
            // Flattens the grid with x as the outer loop, so cell (x, y) lands at x * cellSize +
            // y. On a 5x5 grid, (2, 3) goes to index 13.
            for (int x = 0; x < cellSize; ++x)
            {
                for (int y = 0; y < cellSize; ++y)
                {
                    int value = itemValueArray[x, y];
                    itemArray[index] = value;
                    if (value != 0)
                    {
                        isEmpty = false;
                    }
                    ++index;
                }
            }
            // A level is refused, with level set to null, when the grid is all blank, no path has
            // been found, or nothing is locked.
            if (isEmpty || pathHints.Count == 0 || lockPoints.Count == 0)
            {
                level = null;
                return false;
            }
            
            //再存hints
            int[] hints = new int[pathHints.Count];
            for (int i = 0; i < pathHints.Count; ++i)
            {
                var value = pathHints[i];
                hints[i] = value;
            }
            
            //在存lock
            int[] locked = new int[lockPoints.Count];
            index = 0;
            // Locked cells are stored as indices from PointToIndex, in lockPoints enumeration
            // order.
            foreach (var point in lockPoints)
            {
                locked[index] = PointToIndex(point);
                ++index;
            }
            
            level = new UnrollBallLevel();
            level.items = itemArray;
            level.hints = hints;
            level.start = PointToIndex(startPoint);
            level.end = PointToIndex(endPoint);
            level.locked = locked;
            return true;
        }

        void ShowToast(string text, float duration = 1.0f)
        {
            toast.text = text;
            toast.gameObject.SetActive(true);
            // Any earlier pending hide is dropped, so each message stays for its full duration.
            CancelInvoke("HideToast");
            Invoke("HideToast", duration);
        }

        void HideToast()
        {
            toast.gameObject.SetActive(false);
        }

        public void FillEmptyCell()
        {
            // Filling needs a start, an end and a found path, no running search or shuffle, and no
            // finished shuffle.
            if (startPoint == null || endPoint == null)
            {
                ShowToast("请先生成点");
                return;
            }
            if (pathHints.Count == 0)
            {
                ShowToast("请先寻路");
                return;
            }
            if (isPathFinding)
            {
                ShowToast("请等待寻路结束");
                return;
            }
            if (isShuffling)
            {
                ShowToast("正在打乱...");
                return;
            }
            if (hasShuffed)
            {
                ShowToast("打乱之后不能填充");
                return;
            }
            //销毁之前填充的点
            DestroyPointObject(tempFillPoints);
            
            List<Point> emptyCellPoints = new List<Point>();
            //查找寻路剩下的空白点
            for (int x = 0; x < cellSize; ++x)
            {
                for (int y = 0; y < cellSize; ++y)
                {
                    if (itemValueArray[x, y] == 0)
                    {
                        emptyCellPoints.Add(new Point(x, y));
                    }
                }
            }
            //从剩下的空白样本中去掉一定数量来填充空白点
            if (emptyCellCount > 0 && emptyCellCount < emptyCellPoints.Count)
            {
                int attach = emptyCellPoints.Count - emptyCellCount;
                for (int i = 0; i < attach; ++i)
                {
                    int index = Random.Range(0, emptyCellPoints.Count);
                    Point point = emptyCellPoints[index];
                    // Removing the picked cell keeps it from being chosen twice.
                    emptyCellPoints.RemoveAt(index);
                    ItemType type;
                    //使用前几个是干扰
                    if (i < distractionCount)
                    {
                        type = GameUtils.RandomItemType();
                    }
                    else
                    {
                        type = ItemType.PlaceHolder;
                    }
                    itemValueArray[point.x, point.y] = (int)type;
                    GameObject obj = AddItem(itemPositionArray[point.x, point.y]);
                    obj.GetComponent<SquareItem>().SetItemType(type);
                    itemObjectArray[point.x, point.y] = obj;
                    // Recorded so the next fill can destroy it again through DestroyPointObject.
                    tempFillPoints.Add(point);
                }
            }
        }

        /// <summary>
        /// Stores the whole grid in the same x-outer order as GenerateLevelData, so hints and items
        /// line up by index.
        /// </summary>
        void SaveHints()
        {
            pathHints.Clear();
            for (int x = 0; x < cellSize; ++x)
            {
                for (int y = 0; y < cellSize; ++y)
                {
                    int value = itemValueArray[x, y];
                    pathHints.Add(value);
                }
            }
        }

        /// <summary>
        /// Start and end are never toggled, and empty cells are left unchanged. Other tiles move
        /// in or out of lockPoints, with Point equality deciding membership.
        /// </summary>
        void AddOrRemoveLock(Point point)
        {
            if (point.Equals(startPoint) || point.Equals(endPoint))
            {
                return;
            }
            if (!HasItem(point))
            {
                return;
            }
            if (lockPoints.Contains(point))
            {
                lockPoints.Remove(point);
                SquareItem.EnableLock(itemObjectArray[point.x, point.y], false);
            }
            else
            {
                lockPoints.Add(point);
                SquareItem.EnableLock(itemObjectArray[point.x, point.y], true);
            }
        }

        /// <summary>
        /// 设置size
        /// </summary>
        /// <param name="size"></param>
        public void SetCellSize(int size)
        {
            // Data is cleared on every call, but sizes are recomputed only when the size actually
            // changes.
            ClearData();
            if (cellSize != size)
            {
                cellSize = size;
                CaclulateSize();
            }
        }
    }
}
