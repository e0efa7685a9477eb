using System.Collections.Generic;
using UnityEngine;

namespace Kami
{
    /// <summary>
    /// A level: the color array it uses, the color of every cell (in PointToIndex order) and the
    /// moves that solve it.
    /// </summary>
    public class KamiLevel
    {
        public int colorArrayIndex;
        public List<Color> itemColors;
        public List<KamiUserStep> userSteps;
    }
}
