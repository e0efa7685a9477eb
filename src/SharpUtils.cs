/*
 * Decides the winding of a closed 2D polygon from a signed-area sum over its edges, with the last
 * edge wrapping back to vertex 0.
 */
using UnityEngine;

public class SharpUtils
{
    /// 逆时针多边形上的顶点为true 顺时针多边形上的顶点状态为false
    public static bool PointsAreCounterClockwise(Vector2[] testPoints)
    {
        float sum = 0;
        for (int i = 0; i < testPoints.Length; i++)
        {
            int j = (i + 1) % testPoints.Length;
            sum = sum + (testPoints[j].x - testPoints[i].x) * (testPoints[j].y + testPoints[i].y);
        }

        // An empty or one-point array sums to 0 and so returns false.
        return sum < 0f;
    }
}
