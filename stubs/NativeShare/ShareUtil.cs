// Stand-in for the device's native share sheet: ShareNative logs what would be shared.
using UnityEngine;

public static class ShareUtil
{
    public static void ShareNative(string text, string imagePath, string url, string extra)
    {
        Debug.Log("ShareNative: " + text + " | " + imagePath + " | " + url + " | " + extra);
    }
}
