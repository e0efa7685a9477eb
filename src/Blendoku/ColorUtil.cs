/*
 * Converts Unity colors to and from six-digit uppercase RGB hex strings, clamps color channels
 * into the 0 to 1 range, and makes random colors. Alpha is never written to hex. HexToColor uses
 * the three-argument Color constructor, so the result has full alpha.
 */
using System;
using UnityEngine;

namespace Blendoku
{
    public class ColorUtil
    {
        public ColorUtil()
        {

        }

        public static String ColorToHex(Color color)
        {
            int r = Mathf.RoundToInt(color.r * 255.0f);
            int g = Mathf.RoundToInt(color.g * 255.0f);
            int b = Mathf.RoundToInt(color.b * 255.0f);
            // Each channel is scaled to 0-255 and written as two uppercase hex digits, so (1, 0,
            // 0) becomes "FF0000".
            string colorHex = System.String.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
            return colorHex;
        }

        public static Color HexToColor(string hex)
        {
            // The string is read as three two-digit pairs starting at index 0, so it must not have
            // a prefix. For example, "FF8000" gives 255, 128 and 0, which becomes (1, about 0.502,
            // 0).
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            float _r = r / 255f;
            float _g = g / 255f;
            float _b = b / 255f;
            return new Color(_r, _g, _b);
        }

        /// <summary>
        /// Only r, g and b are clamped to 0 to 1. Alpha is returned unchanged.
        /// </summary>
        public static Color CorrectColor(Color color)
        {
            if (color.r > 1)
            {
                color.r = 1;
            }
            if (color.r < 0)
            {
                color.r = 0;
            }
            if (color.g > 1)
            {
                color.g = 1;
            }
            if (color.g < 0)
            {
                color.g = 0;
            }
            if (color.b > 1)
            {
                color.b = 1;
            }
            if (color.b < 0)
            {
                color.b = 0;
            }
             
            return color;
        }
        public static Color getRandomColor()
        {
            return new Color(getRandom(), getRandom(), getRandom());
        }

        private static float getRandom() {
            // The integer overload of Random.Range excludes its maximum, so each channel is one of
            // 0/255 through 254/255.
            return UnityEngine.Random.Range(0, 255) / 255f;
        }
    }
}
