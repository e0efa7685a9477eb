using UnityEngine;
using UnityEngine.UI;

namespace Plumber
{
    /// <summary>
    /// Colours a pipe's drawing (its child 0) or, on a cell, the cell's background.
    /// </summary>
    public class PipeColor : MonoBehaviour
    {
        public static readonly Color COLOR_WHITE = Color.white;

        /// <summary>
        /// True for a colour mixed from more than one source colour.
        /// </summary>
        public static bool isMulColor(EColor eColor)
        {
            int bits = (int)eColor;
            return (bits & (bits - 1)) != 0;
        }

        /// <summary>
        /// The shown colour: white, a source colour, or the average of the mixed ones.
        /// </summary>
        public static Color ToColor(EColor eColor)
        {
            if (eColor == EColor.White)
            {
                return COLOR_WHITE;
            }
            Color sum = Color.clear;
            int count = 0;
            if ((eColor & EColor.Red) != 0) { sum += new Color(1f, 0f, 0f); count++; }
            if ((eColor & EColor.Yellow) != 0) { sum += new Color(1f, 0.92f, 0.016f); count++; }
            if ((eColor & EColor.Blue) != 0) { sum += Color.blue; count++; }
            return sum * (1f / count);
        }

        public void SetColor(Color color)
        {
            transform.GetChild(0).GetComponent<Image>().color = color;
        }

        public void SetColor(EColor eColor)
        {
            SetColor(ToColor(eColor));
        }

        public void SetBackGroundColor(Color color)
        {
            GetComponent<Image>().color = color;
        }
    }
}
