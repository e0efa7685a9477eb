/*
 * Vertical form of LoopScrollRect. It supplies sizes, dimensions and offsets on the y axis, and
 * decides when cells are added or removed at each end as the content scrolls. An item's size is
 * content spacing plus either the grid cell height, when a GridLayoutGroup is present, or the
 * item's preferred height. UpdateItems compares the view and content bounds and reports whether
 * any cells changed.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();

            directionSign = -1;
            // Only grids with a fixed column count are supported; any other grid constraint is
            // logged as an error.
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                LogUtil.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // When the view's bottom is below the content's bottom, items are added at the end
            // until the gap is covered or NewItemAtEnd returns 0. The running total of added sizes
            // measures how far the content has grown.
            if (viewBounds.min.y < contentBounds.min.y)
            {
                // add content to end utils full fill rect or reach buffer limit
                float size = NewItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }

                if (totalSize > 0)
                    changed = true;
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // remove content from end utils full fill rect or reach buffer limit
                float size = DeleteItemAtEnd();
                // Items are deleted from the end only once the content hangs past the view by more
                // than threshold. This leaves a margin, so cells near the edge are not removed and
                // re-added on every small scroll.
                float totalSize = size;
                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }

                if (totalSize > 0)
                    changed = true;
            }

            // The top edge is handled the same way with NewItemAtStart and DeleteItemAtStart, and
            // both ends can change in one call.
            if (viewBounds.max.y > contentBounds.max.y)
            {
                // add content from start utils full fill rect or reach buffer limit
                float size = NewItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }

                if (totalSize > 0)
                    changed = true;

            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // remove content from start utils full fill rect or reach buffer limit
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }

                if (totalSize > 0)
                    changed = true;
            }

            return changed;
        }
    }
}
