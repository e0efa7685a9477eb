// Stand-in for Unity's engine: the UnityEngine.Scripting namespace (src imports it; uses nothing in it).
namespace UnityEngine.Scripting
{
}
