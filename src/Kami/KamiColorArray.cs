using System;
using UnityEngine;

namespace Kami
{
    /// <summary>
    /// One palette of KamiConfigs: the colors a level may use, in a fixed order (packed levels store
    /// indices into it).
    /// </summary>
    [Serializable]
    public class KamiColorArray
    {
        public Color[] colors;

        public Color[] GetAsArray()
        {
            return colors;
        }
    }
}
