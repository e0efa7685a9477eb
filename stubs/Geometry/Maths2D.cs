// Stand-in for the Sebastian.Geometry triangulation plug-in: Maths2D.SideOfLine.
using UnityEngine;

namespace Sebastian.Geometry
{
    public static class Maths2D
    {
        /// <summary>1 when c lies left of the line from a to b, -1 when right, 0 on it.</summary>
        public static int SideOfLine(Vector2 a, Vector2 b, Vector2 c)
        {
            float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
            return cross > 0f ? 1 : cross < 0f ? -1 : 0;
        }
    }
}
