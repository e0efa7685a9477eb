// Stand-in for Unity's engine: the UnityEngine.Scripting namespace (src imports it).
using System;

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute { }
}
