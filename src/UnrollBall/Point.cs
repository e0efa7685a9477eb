/*
 * Grid cell coordinate with value equality on x and y, so lists of points can be searched with
 * Contains, Remove and Equals.
 */
using System;
using UnityEngine;

namespace UnrollBall
{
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

        public Point(Point point)
            : this(point.x, point.y)
        {
        }

        public override bool Equals(object obj)
        {
            // The exact type check means an instance of a subclass never equals a Point.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            var point = (Point)obj;
            return x == point.x && y == point.y;
        }

        public override int GetHashCode()
        {
            // Equal points share x and y, so XOR gives them equal hashes, as Equals requires.
            return x ^ y;
        }

        public override string ToString()
        {
            return string.Format("[Point:x:{0},y:{1}]", x, y);
        }
    }
}
