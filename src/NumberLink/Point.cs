/*
 * Data types for grid cells. NumberValue stores a cell index and four per-direction counts,
 * indexed by casting Direction to int. Point is a serializable grid coordinate with value
 * equality.
 */
using System;
using UnityEngine;

namespace NumberLink
{
    [Serializable]
    public class NumberValue
    {
        public int index;
        public const int MAX_VALUE = 2;
        public const int MIN_VALUE = 0;
        /// <summary>
        /// One slot per direction. Direction cast to int must fall in 0..3 to index this array.
        /// </summary>
        public int[] values = new int[4];


        public void SetValue(Direction direction, int value)
        {
            // Stores the value as given, without the clamping that IncreaseValue and DecreaseValue
            // apply.
            values[(int)(direction)] = value;
        }

        public int GetValue(Direction direction)
        {
            return values[(int)(direction)];
        }

        public void DecreaseValue(Direction direction)
        {
            int index = (int)(direction);
            // Clamped at zero: decreasing 0 leaves 0.
            values[index] -= 1;
            if (values[index] < 0)
            {
                values[index] = 0;
            }
        }

        public void IncreaseValue(Direction direction)
        {
            int index = (int)(direction);
            // Clamped at MAX_VALUE: increasing 2 leaves 2.
            values[index] += 1;
            if (values[index] > MAX_VALUE)
            {
                values[index] = MAX_VALUE;
            }
        }


        /// <summary>
        /// Sums all four directions. With each entry in 0..2, the total lies between 0 and 8.
        /// </summary>
        public int TotalValue()
        {
            int total = 0;
            for (int i = 0; i < values.Length; i++)
            {
                total += values[i];
            }
            return total;
        }
    }

    [Serializable]
    public class Point
    {
        public int x;
        public int y;


        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The new point has the same coordinates but is a separate object.
        /// </summary>
        public Point(Point point) : this(point.x, point.y)
        {
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass with equal coordinates is not
            // equal.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            Point otherPoint = (Point)obj;
            return x == otherPoint.x && y == otherPoint.y;
        }

        /// <summary>
        /// Equal points share x and y, so x ^ y matches; (3,5) and (5,3) both give 6.
        /// </summary>
        public override int GetHashCode()
        {
            //Override GetHashCode to follow the contract that two objects must have the same hash code if they are equal.
            return x ^ y;
        }

        public override string ToString()
        {
            return string.Format("[Point:x:{0},y:{1}]", x, y);
        }


    }

}
