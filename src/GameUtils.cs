/*
 * Holds a tolerant float comparison and the conversion of two points into a direction angle.
 */
using UnityEngine;
public static class GameUtils {

    #region logic helper

    /// <summary>
    /// Returns true when the absolute difference is at most threshold, with the bound included.
    /// </summary>
    public static bool Approximately(float a, float b, float threshold = 0.001f)
    {
        float tmp = a - b;
        if (tmp < 0)
        {
            return tmp * (-1.0f) <= threshold;
        }
        return tmp <= threshold;
    }

    /// <summary>
    /// Returns the angle of end minus start, counterclockwise from +x, in the range 0 to 360. It
    /// takes the acute angle from the absolute differences and then picks the quadrant from their
    /// signs. For example, from (0,0) to (-1,-1) the acute angle is 45, and x&lt;0 with y not &gt;0
    /// gives 225. Straight down gives 270.
    /// </summary>
    public static float CalculateDegree(Vector2 start, Vector2 end)
    {
        // step 1
        float dy = Mathf.Abs(start.y - end.y);
        float dx = Mathf.Abs(start.x - end.x);

        // step 2
        float rad = Mathf.Atan2(dy, dx);

        // step 3
        float degree = rad * (180 / Mathf.PI);
        float yInterval = end.y - start.y;
        float xInterval = end.x - start.x;
        // A near-vertical pair, with x difference 0.001 or less, is treated as exactly vertical.
        // Identical points return 0.
        bool isXZero = Approximately(xInterval, 0, 0.001f);
        if (isXZero)
        {
            if (yInterval < 0)
            {
                return 180 + degree;
            }
            return degree;
        }
        if (xInterval > 0)
        {
            if (yInterval < 0)
            {
                return 360 - degree;
            }
            return degree;
        }
        else if (xInterval < 0)
        {
            if (yInterval > 0)
            {
                return 180 - degree;
            }
            return 180 + degree;
        }
        return degree;
    }

    #endregion
}
