// Stand-in for Unity's engine: UnityEngine.UI.LayoutRebuilder.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        /// <summary>Layout is not simulated, so there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
