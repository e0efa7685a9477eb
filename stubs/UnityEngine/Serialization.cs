// Stand-in for Unity's engine: the UnityEngine.Serialization namespace (src imports it; uses nothing in it).
namespace UnityEngine.Serialization
{
}
