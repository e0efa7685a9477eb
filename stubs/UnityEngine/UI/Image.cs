// Stand-in for Unity's engine: UnityEngine.UI.Image.
namespace UnityEngine.UI
{
    /// <summary>
    /// A UI image with a sprite and a fill amount; unlike Unity, SetNativeSize here uses the
    /// sprite's raw pixel size without dividing by the image's pixels per unit.
    /// </summary>
    public class Image : Graphic
    {
        public enum OriginHorizontal
        {
            Left,
            Right
        }

        public Sprite sprite { get; set; }

        float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public int fillOrigin { get; set; }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public virtual void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
