// Stand-in for Unity's engine: UnityEngine.Canvas (sorting and camera kept as state).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        public Camera worldCamera { get; set; }

        /// <summary>Layout and drawing are not simulated, so there is nothing to flush.</summary>
        public static void ForceUpdateCanvases() { }
    }
}
