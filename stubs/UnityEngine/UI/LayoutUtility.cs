// Stand-in for Unity's engine: UnityEngine.UI.LayoutUtility.
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        /// <summary>Without a layout pass, an element's preferred height is the height its rect has.</summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            return rect.rect.height;
        }
    }
}
