// Stand-in for the Sebastian.Geometry triangulation plug-in: Polygon, a hull (the callers pass no holes).
using UnityEngine;

namespace Sebastian.Geometry
{
    public class Polygon
    {
        public readonly Vector2[] points;

        public Polygon(Vector2[] hull, Vector2[][] holes)
        {
            points = hull;
        }

        public Polygon(Vector2[] hull) : this(hull, new Vector2[0][]) { }
    }
}
