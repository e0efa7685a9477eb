/*
 * Two-dimensional geometry tests for pieces drawn on the grid: segment intersection in a strict
 * and an inclusive form, a strictly-inside point-in-triangle test, and tolerance helpers for equal
 * points and points on a segment. Only x and y are compared. The segment tests scale coordinates
 * to long values and then solve the two lines' parametric equations.
 */
using UnityEngine;

public class TangramCheckCollision
{
    public static bool IsIntersectingAlternative(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
        // Coordinates are multiplied by 10^7 and truncated, so the differences and products below
        // are taken on longs before being stored as float.
        int mutiple = 10000000;
        FixedVector3 f1 = new FixedVector3(v1,mutiple);
        FixedVector3 f2 = new FixedVector3(v2,mutiple);
        FixedVector3 f3 = new FixedVector3(v3,mutiple);
        FixedVector3 f4 = new FixedVector3(v4,mutiple);

        bool intersect = false;
        // deno is the cross product of the two direction vectors; zero means parallel or collinear
        // segments, which are reported as not crossing.
        float deno = (f4.y - f3.y)*(f2.x - f1.x) - (f4.x - f3.x)*(f2.y - f1.y);
        if (deno != 0) {
            // s is the fraction along v1→v2 and t the fraction along v3→v4 where the lines meet;
            // for (0,0)-(2,2) against (0,2)-(2,0), deno is -8 before scaling and s = t = 0.5.
            float s = ((f4.x - f3.x)*(f1.y - f3.y) - (f4.y - f3.y)*(f1.x - f3.x)) / deno;
            float t = ((f2.x - f1.x)*(f1.y - f3.y) - (f2.y - f1.y)*(f1.x - f3.x)) / deno;
            if (s >= 0 && s <= 1f && t >= 0f && t <= 1f) {
                // Contact at a shared endpoint, or where an endpoint lies on the other segment, is
                // rejected, so only a crossing through both interiors counts.
                if (!IsPointEqual(v1,v3) && !IsPointEqual(v1,v4) && !IsPointEqual(v2,v3) && !IsPointEqual(v2,v4) && 
                    !IsPointOnLine(v1,v3,v4) && !IsPointOnLine(v2,v3,v4) && 
                    !IsPointOnLine(v3,v1,v2) && !IsPointOnLine(v4,v1,v2)){
                        intersect = true;
                }
            }
        }
        return intersect;
    }

    /// <summary>
    /// Same line test without the endpoint exclusions, so an endpoint touching the other segment
    /// also counts as intersecting; parallel segments still return false.
    /// </summary>
    public static bool IsIntersecting(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
        int mutiple = 10000000;
        FixedVector3 f1 = new FixedVector3(v1,mutiple);
        FixedVector3 f2 = new FixedVector3(v2,mutiple);
        FixedVector3 f3 = new FixedVector3(v3,mutiple);
        FixedVector3 f4 = new FixedVector3(v4,mutiple);

        bool intersect = false;
        float deno = (f4.y - f3.y)*(f2.x - f1.x) - (f4.x - f3.x)*(f2.y - f1.y);
        if (deno != 0) {
            float s = ((f4.x - f3.x)*(f1.y - f3.y) - (f4.y - f3.y)*(f1.x - f3.x)) / deno;
            float t = ((f2.x - f1.x)*(f1.y - f3.y) - (f2.y - f1.y)*(f1.x - f3.x)) / deno;
            if (s >= 0f && s <= 1f && t >= 0f && t <= 1f) {
                intersect = true;            
            }
        }
        return intersect;
    }

    

    public static bool IsPointInTriangle(Vector3 p, Vector3 p1, Vector3 p2, Vector3 p3){
        bool isPointInside = false;

        // a, b and c are barycentric weights; for triangle (0,0),(4,0),(0,4) and p = (1,1), deno =
        // 16, a = 0.5 and b = c = 0.25, so p is inside.
        float deno = (p2.y - p3.y)*(p1.x - p3.x) + (p3.x - p2.x)*(p1.y - p3.y);
        float a = ((p2.y - p3.y)*(p.x - p3.x) + (p3.x - p2.x)*(p.y - p3.y)) / deno;
        float b = ((p3.y - p1.y)*(p.x - p3.x) + (p1.x - p3.x)*(p.y - p3.y)) / deno;
        float c = 1 - a - b;
        if (a >= 0f && a <= 1f && b >= 0f && b <= 1f && c >= 0f && c <= 1f) {
            // Points on a vertex or an edge are excluded, so only strictly interior points return
            // true.
            if (!IsPointEqual(p, p1) && !IsPointEqual(p, p2) && !IsPointEqual(p, p3) && 
                !IsPointOnLine(p,p1,p2) && !IsPointOnLine(p,p2,p3) && !IsPointOnLine(p,p3,p1)) {
                isPointInside = true;
            }
        }

        return isPointInside;
    }

    private struct FixedVector3 
    {
        public long x;
        public long y;
        public long z;
        public FixedVector3(Vector3 point, long mutiple) {
            x = (long) (point.x*mutiple);
            y = (long) (point.y*mutiple);
            z = (long) (point.z*mutiple);
        }
    }

    //判断是否坐标相同
    public static bool IsPointEqual(Vector3 p1, Vector3 p2) {
        // Mathf.Approximately allows only a tiny float tolerance; z is ignored.
        return Mathf.Approximately(p1.x, p2.x) && Mathf.Approximately(p1.y, p2.y);
    }

    //判断是否在直线上
    public static bool IsPointOnLine(Vector3 p, Vector3 p1, Vector3 p2) {
        // p lies on the segment when its distances to both ends add up to the segment length;
        // (1,1) on (0,0)-(2,2) gives √2 + √2 = 2√2.
        float a = Vector2.Distance(p, p1) + Vector2.Distance(p, p2);
        float b = Vector2.Distance(p1, p2);
        return Mathf.Approximately(a, b);
    }
}
