using UnityEngine;

namespace Kami
{
    /// <summary>
    /// One move of the player: the color chosen and the cell tapped.
    /// </summary>
    public class KamiUserStep
    {
        public Color color;
        public Point point;
    }
}
