// Stand-in for the Sebastian.Geometry triangulation plug-in: Polygon, a hull with optional holes.
using UnityEngine;

namespace Sebastian.Geometry
{
    public class Polygon
    {
        public readonly Vector2[] points;
        public readonly Vector2[][] holes;

        public Polygon(Vector2[] hull, Vector2[][] holes)
        {
            points = hull;
            this.holes = holes ?? new Vector2[0][];
        }

        public Polygon(Vector2[] hull) : this(hull, new Vector2[0][]) { }
    }
}
