/*
 * Grid helpers for a path puzzle with straight pieces, four corners named by the two edges they
 * open on, and rays that open on one edge only and end the path. Points use x as column and y as
 * row, with y growing downward, so Up is y - 1. DetermineItemType chooses a piece from a cell's
 * neighbours on the path, FindNextPointByType follows a piece to the next cell given where the
 * path came from, and IsStartPointConnected checks that a ray opens into its neighbour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnrollBall
{
    public class GameUtils
    {
        /// <summary>
        /// Only the six two-opening pieces; rays are left out, so RandomItemType never returns one.
        /// </summary>
        private static ItemType[] itemTypeArray = new ItemType[] { ItemType.CircleLeftBottom,
            ItemType.CircleLeftTop,
            ItemType.CircleRightBottom,
            ItemType.CircleRightTop,
            ItemType.LineVertical,
            ItemType.LineHorizontal,
        };
        public static Point FindNextPoint(Point position, Direction direction)
        {
            // Any direction other than Left, Right or Up falls through to Down.
            switch (direction)
            {
                case Direction.Left:
                    return new Point(position.x - 1, position.y);
                case Direction.Right:
                    return new Point(position.x + 1, position.y);
                case Direction.Up:
                    return new Point(position.x, position.y - 1);
                case Direction.Down:
                default:
                    return new Point(position.x, position.y + 1);
            }
        }

        //随机生成开始点
        public static ItemType GenerateItemTypeForStart(Point point, int size)
        {
            // Keeps only rays that point at a cell inside a size × size grid, then picks one at
            // random. For size 1 the list is empty and the lookup at index 0 throws.
            List<ItemType> itemTypeList = new List<ItemType>();
            if (point.x > 0)
            {
                itemTypeList.Add(ItemType.RayLeft);
            }
            if (point.x < size - 1)
            {
                itemTypeList.Add(ItemType.RayRight);
            }
            if (point.y > 0)
            {
                itemTypeList.Add(ItemType.RayTop);
            }
            if (point.y < size - 1)
            {
                itemTypeList.Add(ItemType.RayBottom);
            }
            int index = UnityEngine.Random.Range(0, itemTypeList.Count);
            return itemTypeList[index];
        }
        public static bool IsPointNext(Point point, Point other)
        {
            //上下相邻
            if (point.x == other.x && Mathf.Abs(point.y - other.y) == 1)
            {
                return true;
            }
            //左右相邻
            if (point.y == other.y && Mathf.Abs(point.x - other.x) == 1)
            {
                return true;
            }
            return false;
        }
        //确定方块的类型，依赖于当前的方块的位置，上一个相邻方块的位置，下一个相邻方块的位置
        public static ItemType DetermineItemType(Point point, Point prevPoint, Point nextPoint)
        {
            if (prevPoint != null && nextPoint != null)
            {
                int prevDx = nextPoint.x - prevPoint.x;
                int prevDy = nextPoint.y - prevPoint.y;
                // prev and next in the same column or row mean a straight piece. Otherwise they
                // are diagonal to each other, and dx tells whether next sits above or below point
                // (dx 0) or beside it.
                if (prevDx == 0)
                {
                    return ItemType.LineVertical;
                }
                if (prevDy == 0)
                {
                    return ItemType.LineHorizontal;
                }
                int dx = nextPoint.x - point.x;
                int dy = nextPoint.y - point.y;

                // Example: prev (0,0), point (1,0), next (1,1) give prevDx 1, prevDy 1 and dx 0,
                // so the path enters from the left and leaves downward: CircleLeftBottom.
                if (prevDx > 0)
                {
                    if (prevDy > 0)
                    {
                        if (dx == 0)
                        {
                            return ItemType.CircleLeftBottom;
                        }
                        else
                        {
                            return ItemType.CircleRightTop;
                        }
                    }
                    else
                    {
                        if (dx == 0)
                        {
                            return ItemType.CircleLeftTop;
                        }
                        else
                        {
                            return ItemType.CircleRightBottom;
                        }
                    }
                }
                else
                {
                    if (prevDy > 0)
                    {
                        if (dx == 0)
                        {
                            return ItemType.CircleRightBottom;
                        }
                        else
                        {
                            return ItemType.CircleLeftTop;
                        }
                    }
                    else
                    {
                        if (dx == 0)
                        {
                            return ItemType.CircleRightTop;
                        }
                        else
                        {
                            return ItemType.CircleLeftBottom;
                        }
                    }
                }
            }
            else if (prevPoint != null)
            {
                // With one neighbour the cell is an end piece: a ray pointing at that neighbour.
                return DetermineItemType(point, prevPoint);
            }
            else if (nextPoint != null)
            {
                return DetermineItemType(point, nextPoint);
            }
            throw new UnityEngine.UnityException("Bad argument!");
        }
        //确定端点方块的类型
        public static ItemType DetermineItemType(Point point, Point nextPoint)
        {
            // dx and dy point from the neighbour to this cell, so dx > 0 means the neighbour is on
            // the left. If both are zero the result falls through to RayBottom.
            int dx = point.x - nextPoint.x;
            int dy = point.y - nextPoint.y;
            if (dx > 0)
            {
                return ItemType.RayLeft;
            }
            if (dx < 0)
            {
                return ItemType.RayRight;
            }
            if (dy > 0)
            {
                return ItemType.RayTop;
            }
            return ItemType.RayBottom;
        }
        public static ItemType RandomItemType()
        {
            int seed = UnityEngine.Random.Range(0, itemTypeArray.Length);
            return itemTypeArray[seed];
        }
        public static bool IsSameLevel(UnrollBallLevel level, UnrollBallLevel other)
        {
            // The same reference, including both null, counts as equal.
            if (level == other) { return true; }
            if (level == null || other == null) { return false; }
            if (!level.start.Equals(other.start) || !level.end.Equals(other.end))
            {
                return false;
            }
            // SequenceEqual compares item by item, in order, with each element's default equality.
            if (!level.items.SequenceEqual(other.items))
            {
                return false;
            }
            if (!level.locked.SequenceEqual(other.locked))
            {
                return false;
            }
            return true;
        }

        //num， to  方块类型
        public static ItemType GetTypeByValue(int value)
        {
            // Enum.ToObject does not check the value, so numbers outside ItemType come back as
            // undefined members instead of failing.
            return (ItemType)Enum.ToObject(typeof(ItemType), value);
        }

        //通行下一个方块的key点是什么
        public static Point FindNextPointByType(Point point, Point prevPoint, ItemType type)
        {
            if (prevPoint == null)
            {
                // No previous cell means this is the start, so the ray's own direction decides.
                return FindNextPointByType(point, type);
            }
            // dx and dy give the direction of travel into this cell. A straight piece keeps that
            // direction; a corner entered vertically (dx 0) leaves sideways through its named
            // horizontal edge, otherwise through its named vertical edge. The edge the path
            // entered by is not checked.
            int dx = point.x - prevPoint.x;
            int dy = point.y - prevPoint.y;
            switch (type)
            {
                case ItemType.LineVertical: //进入上面的点，出去下面
                    // dy 0, entering sideways, also leads upward.
                    if (dy > 0)
                    {
                        return new Point(point.x, point.y + 1);
                    }
                    return new Point(point.x, point.y - 1);
                case ItemType.LineHorizontal:
                    if (dx > 0)
                    {
                        return new Point(point.x + 1, point.y);
                    }
                    return new Point(point.x - 1, point.y);
                case ItemType.CircleLeftTop:
                    // Example: CircleLeftTop at (2,2) entered from (2,1) above gives (1,2), one
                    // cell left.
                    if (dx == 0)
                    {
                        return new Point(point.x - 1, point.y);
                    }
                    return new Point(point.x, point.y - 1);
                case ItemType.CircleLeftBottom:
                    if (dx == 0)
                    {
                        return new Point(point.x - 1, point.y);
                    }
                    return new Point(point.x, point.y + 1);
                case ItemType.CircleRightTop:
                    if (dx == 0)
                    {
                        return new Point(point.x + 1, point.y);
                    }
                    return new Point(point.x, point.y - 1);
                case ItemType.CircleRightBottom:
                    if (dx == 0)
                    {
                        return new Point(point.x + 1, point.y);
                    }
                    return new Point(point.x, point.y + 1);
                default:
                    // Rays and other types give null; rays are followed by the two-argument
                    // overload.
                    return null;
            }
        }
        public static Point FindNextPointByType(Point point, ItemType type)
        {
            // A ray leads one cell in the direction it names.
            switch (type)
            {
                case ItemType.RayTop:
                    return new Point(point.x, point.y - 1);
                case ItemType.RayBottom:
                    return new Point(point.x, point.y + 1);
                case ItemType.RayLeft:
                    return new Point(point.x - 1, point.y);
                case ItemType.RayRight:
                    return new Point(point.x + 1, point.y);
                default:
                    return null;
            }
        }
        //判断起点的方块和接好的方块配不配合
        public static bool IsStartPointConnected(Point point, ItemType type, Point nextPoint, ItemType nextType)
        {
            // A ray needs a neighbour that opens back toward it: RayTop leads up, so the piece
            // above must open at its bottom.
            switch (type)
            {
                case ItemType.RayTop:
                    if (nextType == ItemType.LineVertical || nextType == ItemType.CircleLeftBottom || nextType == ItemType.CircleRightBottom)
                    {
                        return true;
                    }
                    break;
                case ItemType.RayBottom:
                    if (nextType == ItemType.LineVertical || nextType == ItemType.CircleLeftTop || nextType == ItemType.CircleRightTop)
                    {
                        return true;
                    }
                    break;
                case ItemType.RayLeft:
                    if (nextType == ItemType.LineHorizontal || nextType == ItemType.CircleRightTop || nextType == ItemType.CircleRightBottom)
                    {
                        return true;
                    }
                    break;
                case ItemType.RayRight:
                    if (nextType == ItemType.LineHorizontal || nextType == ItemType.CircleLeftTop || nextType == ItemType.CircleLeftBottom)
                    {
                        return true;
                    }
                    break;
            }
            // Non-ray start types give false.
            return false;
        }
    }
}
