using UnityEngine;

namespace Algorithms
{
    /// <summary>
    /// Grid helpers of the sliding-block board: whole-number cell indices of a position and
    /// cell-by-cell comparison of two grids.
    /// </summary>
    public static class GridExtension
    {
        public static int getIntX(this Vector2 pos)
        {
            return Mathf.RoundToInt(pos.x);
        }

        public static int getIntY(this Vector2 pos)
        {
            return Mathf.RoundToInt(pos.y);
        }

        public static bool deepEqual(this int[,] a, int[,] b)
        {
            if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            {
                return false;
            }
            for (int i = 0; i < a.GetLength(0); i++)
            {
                for (int j = 0; j < a.GetLength(1); j++)
                {
                    if (a[i, j] != b[i, j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
