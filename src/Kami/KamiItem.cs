using UnityEngine;

namespace Kami
{
    /// <summary>
    /// A triangle of the board (itemPrefab or itemHalfPrefab: SpriteRenderer, Collider2D). Its sprite
    /// points right when not rotated; the board turns it to point left or right.
    /// </summary>
    public class KamiItem : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;

        public Point Point { get; set; }

        /// <summary>
        /// The cell's color in the level, the one flood fill compares.
        /// </summary>
        public Color OriginalColor { get; private set; }

        public bool IsHalfTriangle { get; set; }

        public int SortingOrder
        {
            set { spriteRenderer.sortingOrder = value; }
        }

        /// <summary>
        /// True when the tip points left, so the flat side is shared with the cell on the right.
        /// </summary>
        public bool IsPointToLeft
        {
            get { return (transform.rotation * Vector3.right).x < 0; }
        }

        void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void SetSpriteColor(Color color)
        {
            OriginalColor = color;
            spriteRenderer.color = color;
        }

        /// <summary>
        /// Items are drawn flat: there is no shadow sprite to refresh.
        /// </summary>
        public void RefreshShadow()
        {
        }

        /// <summary>
        /// A holder cell takes no taps: its collider is switched off.
        /// </summary>
        public void LockItem()
        {
            GetComponent<Collider2D>().enabled = false;
        }

        public void ResetItem()
        {
            GetComponent<Collider2D>().enabled = true;
        }
    }
}
