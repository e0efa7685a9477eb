/*
 * Level editor board built on BaseGameLevel. GeneratePoint lays points on a lattice two cells
 * apart from one of four rotating start offsets, trims them at random to pointCount, then
 * LinkNumbers joins each point to its neighbours with double lines and records per-point line
 * counts in numberValueDict. A right click toggles a point by hand, and line edits keep
 * itemValueArray equal to each point's line total. GetLevelData checks the board and snapshots it
 * as a NumberLinkLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NumberLink
{
    public class LevelGenerator : BaseGameLevel
    {
        /// <summary>
        /// Set while PointConroutine builds its list so GeneratePoint ignores re-entry; it is
        /// cleared before HandlePoints, which may call GeneratePoint again.
        /// </summary>
        private bool isPointFinding;

        /// <summary>
        /// Number of points to keep; 0 keeps every lattice point.
        /// </summary>
        public int pointCount;

        public UnityAction<string> toastAction;

        /// <summary>
        /// Holds the start offsets (0,0), (0,1), (1,0), (1,1), filled in Start and used in turn by
        /// successive generations through pointIndex.
        /// </summary>
        private Point[] pointArray;

        private int pointIndex;

        protected override void Start()
        {
            base.Start();

            pointArray = new Point[4];
            pointArray[0] = new Point(0, 0);
            pointArray[1] = new Point(0, 1);
            pointArray[2] = new Point(1, 0);
            pointArray[3] = new Point(1, 1);
        }

        protected override void Update()
        {
            base.Update();

            // Mouse button 1, the right button, toggles a point at the tapped cell.
            if(Input.GetMouseButtonDown(1))
            {
                Vector3 tapPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Point point;
                if(TouchPointInRect(tapPosition, out point))
                {
                    AddOrRemoveItem(point);
                }
            }
        }

        public void GeneratePoint()
        {
            if(isPointFinding)
            {
                return;
            }
            // The lattice holds at most ceil(cellSize / 2) points per axis; for cellSize 5 that is
            // 3 per axis, so 9 points.
            int pointLimit = Mathf.CeilToInt(cellSize / 2f);
            pointLimit *= pointLimit;
            if(pointCount > pointLimit)
            {
                ShowToast("点数超出最大值:" + pointLimit);
                return;
            }
            PointConroutine();
        }

        public void LinkPointNumber()
        {
            LinkNumbers();
        }

        /// <summary>
        /// Checks run in order: no crossed lines at any cell with a nonzero value, no point without
        /// lines, then every point linked; the first failure posts a toast and returns null. Hints
        /// follow numberValueDict's enumeration order, which IsSameLevel compares position by
        /// position.
        /// </summary>
        public NumberLinkLevel GetLevelData()
        {
            int index = 0;
            for(int i = 0;i < cellSize;i ++)
            {
                for(int j = 0;j < cellSize;j ++)
                {
                    if(itemValueArray[i, j] != 0)
                    {
                        if(CheckLineCrossed(i, j))
                        {
                            ShowToast("不能有交叉的线");
                            return null;
                        }
                    }
                    index ++;
                }
            }

            ICollection<NumberValue> vals = numberValueDict.Values;
            NumberValue[] hints = new NumberValue[vals.Count];
            index = 0;
            foreach (NumberValue value in vals)
            {
                if(value.TotalValue() == 0)
                {
                    ShowToast("不能有单独的点");
                    return null;
                }
                // A copy: the saved level must not follow later edits of the board's lines.
                hints[index] = new NumberValue { index = value.index, values = (int[])value.values.Clone() };
                index ++;
            }

            bool flag = CheckAllNumberLinked();
            if(!flag)
            {
                ShowToast("所有的点必须相连");
                return null;
            }

            NumberLinkLevel levelData = new NumberLinkLevel()
            {
                size = cellSize,
                hints = hints
            };
            return levelData;
        }

        /// <summary>
        /// Walks down a column in steps of two until it leaves the board, then moves two columns
        /// right from that column's first point and walks again. For cellSize 5 from (0,0): (0,0),
        /// (0,2), (0,4), (2,0) ... (4,4), nine points; from (1,1) only (1,1), (1,3), (3,1), (3,3).
        /// </summary>
        private void PointConroutine()
        {
            isPointFinding = true;
            ClearItems();
            List<Point> pointList = new List<Point>();
            pointIndex %= pointArray.Length;
            Point tmpPoint = pointArray[pointIndex ++];
            pointList.Add(tmpPoint);
            Point prePoint1 = tmpPoint, prePoint2 = tmpPoint;
            while(true)
            {
                Point newPoint = FindNextVerticalPoint(prePoint1, 2);
                // prePoint2 tracks the top of the current column, so each new column starts from
                // it; null from both searches ends the walk.
                if(newPoint == null)
                {
                    newPoint = FindNextHorizontalPoint(prePoint2, 2);
                    prePoint2 = newPoint;
                }
                if(newPoint == null)
                {
                    break;
                }
                pointList.Add(newPoint);
                prePoint1 = newPoint;
            }
            isPointFinding = false;
            HandlePoints(pointList);
        }

        private Point FindNextVerticalPoint(Point point, int offset = 2)
        {
            int newY = point.y + offset;
            if(newY < cellSize)
            {
                return new Point(point.x, newY);
            }
            return null;
        }

        private Point FindNextHorizontalPoint(Point point, int offset = 2)
        {
            int newX = point.x + offset;
            if(newX < cellSize)
            {
                return new Point(newX, point.y);
            }
            return null;
        }

        private void HandlePoints(List<Point> pointList)
        {
            // A short list means this start offset gave too few points, so GeneratePoint retries
            // with the next one. pointCount was capped at the (0,0) layout's size, so a large
            // enough layout comes up within four starts.
            if (pointCount > 0)
            {
                if (pointList.Count < pointCount)
                {
                    GeneratePoint();
                    return;
                }
                // Points are removed at random until exactly pointCount remain.
                while (pointList.Count > pointCount)
                {
                    int index = UnityEngine.Random.Range(0, pointList.Count);
                    pointList.RemoveAt(index);
                }
            }
            for (int i = 0; i < pointList.Count; i++)
            {
                Point tmpPoint = pointList[i];
                AddItem(tmpPoint.x, tmpPoint.y);
            }
            // LinkNumbers runs by name after 0.1 seconds, so renaming it needs this string changed
            // too.
            Invoke("LinkNumbers", 0.1f);
        }

        public void SetPointCount(int count)
        {
            pointCount = count;
            GeneratePoint();
        }

        private void AddOrRemoveItem(Point point)
        {
            // Nothing responds before the board arrays exist; an existing object is destroyed,
            // otherwise a new one is added.
            if (itemValueArray == null)
            {
                return;
            }
            GameObject numberObj = itemObjArray[point.x, point.y];
            if (numberObj == null)
            {
                AddItem(point.x, point.y);
            }
            else
            {
                Destroy(numberObj);
            }
        }

        /// <summary>
        /// Rebuilds all links from scratch: each point's flat index is i * cellSize + j, so cell
        /// (2, 3) on size 5 gets 13, and every neighbour found in a direction gets two lines that
        /// way.
        /// </summary>
        private void LinkNumbers()
        {
            ClearLines();
            numberValueDict.Clear();
            int index = 0;
            for (int i = 0; i < cellSize; i++)
            {
                for (int j = 0; j < cellSize; j++)
                {
                    if (itemObjArray[i, j] != null)
                    {
                        NumberValue value = new NumberValue() { index = index };
                        Point point1 = FindLeftPoint(i, j, 2);
                        if(point1 != null)
                        {
                            value.SetValue(Direction.Left, 2);
                        }
                        Point point2 = FindTopPoint(i, j, 2);
                        if(point2 != null)
                        {
                            value.SetValue(Direction.Top, 2);
                        }
                        Point point3 = FindRightPoint(i, j, 2);
                        if(point3 != null)
                        {
                            value.SetValue(Direction.Right, 2);
                        }
                        Point point4 = FindBottomPoint(i, j, 2);
                        if(point4 != null)
                        {
                            value.SetValue(Direction.Bottom, 2);
                        }
                        Point point = new Point(i, j);
                        numberValueDict.Add(point, value);
                    }
                    index++;
                }
            }
            DrawNumberLine();
        }

        /// <summary>
        /// Decodes each index back to a cell, shows its total and draws lines only for its Left and
        /// Top counts; Right and Bottom counts draw nothing here, so each line set is drawn from
        /// its right or bottom end.
        /// </summary>
        private void DrawNumberLine()
        {
            foreach (NumberValue numberValue in numberValueDict.Values)
            {
                int x = numberValue.index / cellSize;
                int y = numberValue.index % cellSize;
                GameObject itemObj = itemObjArray[x, y];
                NumberItem.SetNumberValue(itemObj, numberValue.TotalValue());
                Point curPoint = new Point(x, y);
                int value1 = numberValue.GetValue(Direction.Left);
                if (value1 > 0)
                {
                    Point leftPoint = FindLeftPoint(x, y, 2);
                    AddMultipleLines(leftPoint, curPoint, value1);
                }

                int value2 = numberValue.GetValue(Direction.Top);
                if (value2 > 0)
                {
                    Point topPoint = FindTopPoint(x, y, 2);
                    AddMultipleLines(topPoint, curPoint, value2);
                }
            }
        }

        /// <summary>
        /// Adds size separate lines between the two points, so a count of 2 gives a double line.
        /// </summary>
        private void AddMultipleLines(Point startPoint, Point endPoint, int size)
        {
            for (int i = 0; i < size; i++)
            {
                AddLineSafety(startPoint, endPoint);
            }
        }

        private void ShowToast(string log)
        {
            if(toastAction != null)
            {
                toastAction(log);
            }
        }

        /// <summary>
        /// Here itemValueArray and the shown number hold the point's line total from
        /// numberValueDict, not a remaining count as in NumberLinkGame.
        /// </summary>
        protected override void OnLineAdded(Point point, Direction direction)
        {
            base.OnLineAdded(point, direction);
            NumberValue numberValue = numberValueDict[point];
            GameObject numberObj = itemObjArray[point.x, point.y];
            NumberItem.SetNumberValue(numberObj, numberValue.TotalValue());
            itemValueArray[point.x, point.y] = numberValue.TotalValue();
        }

        protected override void OnLineDeleted(Point point, Direction direction)
        {
            base.OnLineDeleted(point, direction);
            NumberValue numberValue = numberValueDict[point];
            GameObject numberObj = itemObjArray[point.x, point.y];
            NumberItem.SetNumberValue(numberObj, numberValue.TotalValue());
            itemValueArray[point.x, point.y] = numberValue.TotalValue();
        }
    }
}
