using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// 克隆对象的标志，代表此对象是克隆出来的
    /// </summary>
    [DisallowMultipleComponent]
    public class CloneObject : MonoBehaviour
    {

    }
}
