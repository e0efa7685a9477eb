/*
 * Converts an HTML-style color string into a Unity Color through ColorUtility.TryParseHtmlString.
 */
using UnityEngine;

public class ColorUtils {
    public static Color parseColorStr(string hexColor) {
        Color color = new Color();
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }
}
