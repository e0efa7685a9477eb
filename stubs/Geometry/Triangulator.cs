// Stand-in for the Sebastian.Geometry triangulation plug-in: Triangulator, ear clipping of the
// polygon's hull (the callers pass no holes).
using System.Collections.Generic;
using UnityEngine;

namespace Sebastian.Geometry
{
    public class Triangulator
    {
        readonly Vector2[] points;

        public Triangulator(Polygon polygon)
        {
            points = polygon.points;
        }

        /// <summary>
        /// Triangle indices into the hull array as given, three per triangle, each triangle
        /// clockwise; null when the hull cannot be cut into ears (fewer than 3 points, or it
        /// crosses itself). Points on a straight edge are dropped without a triangle.
        /// </summary>
        public int[] Triangulate()
        {
            int n = points.Length;
            if (n < 3) return null;
            float area = 0f;
            for (int i = 0; i < n; i++)
            {
                Vector2 p = points[i], q = points[(i + 1) % n];
                area += p.x * q.y - q.x * p.y;
            }
            if (area == 0f) return null;
            int turn = area > 0f ? 1 : -1;

            List<int> ring = new List<int>();
            for (int i = 0; i < n; i++) ring.Add(i);
            List<int> triangles = new List<int>();
            while (ring.Count > 3)
            {
                int ear = -1, flat = -1;
                for (int k = 0; k < ring.Count && ear < 0; k++)
                {
                    int a = ring[(k + ring.Count - 1) % ring.Count], b = ring[k], c = ring[(k + 1) % ring.Count];
                    int side = Maths2D.SideOfLine(points[a], points[b], points[c]);
                    if (side == 0) { if (flat < 0) flat = k; continue; }
                    if (side != turn) continue;
                    bool clear = true;
                    foreach (int o in ring)
                    {
                        if (o == a || o == b || o == c) continue;
                        Vector2 v = points[o];
                        if (v == points[a] || v == points[b] || v == points[c]) continue;
                        if (Inside(points[a], points[b], points[c], v, turn)) { clear = false; break; }
                    }
                    if (clear) ear = k;
                }
                if (ear < 0 && flat < 0) return null;
                int at = ear >= 0 ? ear : flat;
                if (ear >= 0) AddTriangle(triangles, ring[(at + ring.Count - 1) % ring.Count], ring[at], ring[(at + 1) % ring.Count], turn);
                ring.RemoveAt(at);
            }
            if (Maths2D.SideOfLine(points[ring[0]], points[ring[1]], points[ring[2]]) != 0)
                AddTriangle(triangles, ring[0], ring[1], ring[2], turn);
            return triangles.ToArray();
        }

        static void AddTriangle(List<int> triangles, int a, int b, int c, int turn)
        {
            triangles.Add(a);
            if (turn > 0) { triangles.Add(c); triangles.Add(b); }
            else { triangles.Add(b); triangles.Add(c); }
        }

        /// <summary>True when v lies inside or on the triangle a, b, c turning the given way.</summary>
        static bool Inside(Vector2 a, Vector2 b, Vector2 c, Vector2 v, int turn)
        {
            return Maths2D.SideOfLine(a, b, v) != -turn && Maths2D.SideOfLine(b, c, v) != -turn && Maths2D.SideOfLine(c, a, v) != -turn;
        }
    }
}
