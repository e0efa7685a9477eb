/*
 * Static grid and line helpers: random cell picking, stepping a grid point in a direction,
 * shifting rendered line positions in place, structural comparison of levels and hints, and
 * recolouring a line object. A flat cell index splits as x = index / size, y = index % size, the
 * same split the level code uses.
 */
using System;
using System.Linq;
using UnityEngine;

namespace NumberLink
{
    public static class GameUtils
    {
        /// <summary>
        /// Picks uniformly among all cellSize² cells; Range with int bounds excludes the upper end.
        /// For cellSize 4, index 9 gives x = 2, y = 1.
        /// </summary>
        public static Point RandomPoint(int cellSize)
        {
            int index = UnityEngine.Random.Range(0, cellSize * cellSize);
            int x = index / cellSize;
            int y = index % cellSize;
            return new Point(x, y);
        }

        /// <summary>
        /// Returns a point offset cells away, two by default, with no bounds check, so the result
        /// can lie off the board; a direction outside the four cases gives null. In grid terms Top
        /// lowers y, while AdjustPositions raises world y for Top.
        /// </summary>
        public static Point GetPointByDirection(Point point, Direction direction, int offset = 2)
        {
            switch(direction)
            {
                case Direction.Left:
                    return new Point(point.x - offset, point.y);
                case Direction.Right:
                    return new Point(point.x + offset, point.y);
                case Direction.Top:
                    return new Point(point.x, point.y - offset);
                case Direction.Bottom:
                    return new Point(point.x, point.y + offset);
            }
            return null;
        }

        /// <summary>
        /// Moves every world position in place by offset along the direction; Top and Bottom move
        /// world y up and down respectively.
        /// </summary>
        public static void AdjustPositions(Vector3[] positions, float offset, Direction direction)
        {
            for(int i = 0;i < positions.Length;i ++)
            {
                switch(direction)
                {
                    case Direction.Left:
                        positions[i].x -= offset;
                        break;
                    case Direction.Right:
                        positions[i].x += offset;
                        break;
                    case Direction.Top:
                        positions[i].y += offset;
                        break;
                    case Direction.Bottom:
                        positions[i].y -= offset;
                        break;
                }
            }
        }

        /// <summary>
        /// Two nulls still count as different; otherwise levels match by reference, or by equal
        /// size and hints matching pair by pair in order, so the same hints listed in another order
        /// make the levels differ.
        /// </summary>
        public static bool IsSameLevel(this NumberLinkLevel level, NumberLinkLevel other)
        {
            if(level == null || other == null)
            {
                return false;
            }
            if(level.Equals(other))
            {
                return true;
            }
            if(level.size != other.size)
            {
                return false;
            }
            if(level.hints.Length != other.hints.Length)
            {
                return false;
            }
            for(int i = 0;i < level.hints.Length;i ++)
            {
                if(!IsSameNumberValue(level.hints[i], other.hints[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches by reference, or by equal index and element-wise equal values arrays.
        /// </summary>
        public static bool IsSameNumberValue(this NumberValue numberValue, NumberValue other)
        {
            if(numberValue == null || other == null)
            {
                return false;
            }
            if(numberValue.Equals(other))
            {
                return true;
            }
            if(numberValue.index != other.index)
            {
                return false;
            }
            return numberValue.values.SequenceEqual(other.values);
        }

        public static void ChangeLineColor(this GameObject lineObj, Color color)
        {
            if(lineObj == null)
            {
                return;
            }
            LineItem lineItem = lineObj.GetComponent<LineItem>();
            if(lineItem != null)
            {
                lineItem.SetLineColor(color);
            }
        }
    }
}
