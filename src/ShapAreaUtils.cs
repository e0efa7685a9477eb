/*
 * Computes the area of a polygon from its ordered points, using only x and y. The
 * Sebastian.Geometry triangulator splits the outline into triangles, Heron's formula gives each
 * triangle's area, and the areas are summed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShapAreaUtils
{
    /**
     * 计算多边形的面积
     */
    public static float computArea(List<Vector3> vertexs)
    {
        float area = 0;
        // The empty hole array makes this a polygon without holes; the returned indices point back
        // into vertexs.
        Sebastian.Geometry.Polygon polygon = new Sebastian.Geometry.Polygon(V3ToV2(vertexs.ToArray()), new Vector2[0][]);
        Sebastian.Geometry.Triangulator triangulator = new Sebastian.Geometry.Triangulator(polygon);
        int[] triangles = triangulator.Triangulate();
        // Each group of three indices is one triangle; the unit square (0,0),(1,0),(1,1),(0,1)
        // splits into two triangles of area 0.5, for a total of 1.
        for (int i = 0; i < triangles.Length - 1; i += 3) {
            Vector2 p0 = vertexs[triangles[i]];
            Vector2 p1 = vertexs[triangles[i+1]];
            Vector2 p2 = vertexs[triangles[i+2]];
            float a = Vector2.Distance(p0, p1);
            float b = Vector2.Distance(p1, p2);
            float c = Vector2.Distance(p2, p0);
            float p = (a+b+c)/2;
            // Heron's formula with half-perimeter p: sides 3, 4 and 5 give p = 6 and s =
            // √(6·3·2·1) = 6.
            float s = (float)Math.Sqrt(p*(p-a)*(p-b)*(p-c));
            area += s;
        }
        return area;
    }

    private static Vector2[] V3ToV2(Vector3[] tmp) {
        Vector2[] resultPos = new Vector2[tmp.Length];
        for (int i = 0; i < tmp.Length; i++) {
            resultPos[i] = new Vector2(tmp[i].x, tmp[i].y);
        }
        return resultPos;
    }
}
