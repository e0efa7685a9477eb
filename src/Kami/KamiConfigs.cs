using System.Collections.Generic;
using UnityEngine;

namespace Kami
{
    /// <summary>
    /// Settings asset of the board: the holder color of cells outside the play area, the palettes
    /// levels are drawn in, and the curve of the circle that spreads a new color.
    /// </summary>
    public class KamiConfigs : ScriptableObject
    {
        public Color holderColor;
        public List<KamiColorArray> colorArrays;
        public AnimationCurve circleAnimationCurve;

        /// <summary>
        /// The holder color followed by the palette's colors: a color's position here is its index
        /// in a packed level.
        /// </summary>
        public List<Color> GetColorListWithHolder(int colorArrayIndex)
        {
            List<Color> colors = new List<Color>();
            colors.Add(holderColor);
            colors.AddRange(colorArrays[colorArrayIndex].GetAsArray());
            return colors;
        }
    }
}
