/*
 * Detects a cutout screen by matching three exact portrait resolutions, and supplies fixed top and
 * bottom inset heights.
 */
using UnityEngine;

public class ScreenCutout
{
    /// <summary>
    /// 是否是刘海屏
    /// </summary>
    /// <returns></returns>
    public static bool IsCutoutScreen()
    {
       // Only exact matches count: the same sizes in landscape, such as 2436x1125, return false.
       return Screen.width==1125&&Screen.height==2436 ||
              Screen.width==828&&Screen.height==1792 ||
              Screen.width==1242&&Screen.height==2688;
    }

    public static float GetTopHeight()
    {
        return 90;
    }

    public static float GetBottomHeight()
    {
        return 102;
    }
}
