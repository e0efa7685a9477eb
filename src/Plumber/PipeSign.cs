using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// The mark the editor shows on a drawn vertex that holds no pipe (the pooled "PipeSign" prefab).
    /// </summary>
    public class PipeSign : MonoBehaviour
    {
        public EColor eColor;
    }
}
