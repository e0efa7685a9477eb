// Stand-in for the LoopScrollRect plug-in (UnityEngine.UI): LoopScrollRect, the recycling scroll
// list whose vertical half (LoopVerticalScrollRect) is in src. It keeps rows only for the items
// in view: RefillCells makes rows from prefabSource for items from an offset until the view is
// full, each told its item by the "ScrollCellIndex" message; each frame (LateUpdate) the
// subclass's UpdateItems adds and drops rows at both ends as the content moves. Dragging moves
// the content along the axis, held within the items. Layout is not simulated: the content's
// extent is the sum of the rows' sizes (GetSize), one row per contentConstraintCount items.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour, IDragHandler
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        public int totalCount;
        /// <summary>Slack past the view before rows are dropped.</summary>
        public float threshold = 100f;
        public RectTransform content;
        public RectTransform viewport;

        protected int itemTypeStart;
        protected int itemTypeEnd;
        protected int directionSign;
        protected GridLayoutGroup m_GridLayout;
        float m_ContentSize;

        /// <summary>Layouts here have no spacing.</summary>
        protected float contentSpacing { get { return 0f; } }

        /// <summary>Items per row: the column count of a FixedColumnCount grid, else 1.</summary>
        protected int contentConstraintCount
        {
            get
            {
                if (m_GridLayout != null && m_GridLayout.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
                    return Mathf.Max(1, m_GridLayout.constraintCount);
                return 1;
            }
        }

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            if (content != null) m_GridLayout = content.GetComponent<GridLayoutGroup>();
        }

        RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        float ViewSize { get { return Mathf.Abs(GetDimension(viewRect.rect.size)); } }

        /// <summary>Rebuilds the rows from item offset (rounded down to a row), the first row at the view's start.</summary>
        public void RefillCells(int offset = 0)
        {
            if (content == null) return;
            int cc = contentConstraintCount;
            itemTypeStart = Mathf.Clamp(offset, 0, Mathf.Max(totalCount, 0)) / cc * cc;
            itemTypeEnd = itemTypeStart;
            for (int i = content.childCount - 1; i >= 0; i--)
                prefabSource.ReturnObject(content.GetChild(i));
            m_ContentSize = 0f;
            SetContentPosition(0f);
            float sizeToFill = ViewSize, sizeFilled = 0f;
            while (sizeToFill > sizeFilled)
            {
                float size = NewItemAtEnd();
                if (size <= 0f) break;
                sizeFilled += size;
            }
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0) return 0f;
            int cc = contentConstraintCount;
            float size = 0f;
            for (int i = 0; i < cc && itemTypeStart > 0; i++)
            {
                itemTypeStart--;
                RectTransform item = InstantiateNextItem(itemTypeStart);
                item.SetAsFirstSibling();
                size = Mathf.Max(GetSize(item), size);
            }
            m_ContentSize += size;
            content.anchoredPosition += GetVector(size);
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (content.childCount == 0) return 0f;
            int cc = contentConstraintCount;
            float size = 0f;
            for (int i = 0; i < cc && content.childCount > 0; i++)
            {
                RectTransform old = (RectTransform)content.GetChild(0);
                size = Mathf.Max(GetSize(old), size);
                prefabSource.ReturnObject(old);
                itemTypeStart++;
            }
            m_ContentSize -= size;
            content.anchoredPosition -= GetVector(size);
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount) return 0f;
            int cc = contentConstraintCount;
            float size = 0f;
            for (int i = 0; i < cc && itemTypeEnd < totalCount; i++)
            {
                RectTransform item = InstantiateNextItem(itemTypeEnd);
                size = Mathf.Max(GetSize(item), size);
                itemTypeEnd++;
            }
            m_ContentSize += size;
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (content.childCount == 0) return 0f;
            int inLastRow = (itemTypeEnd - itemTypeStart) % contentConstraintCount;
            if (inLastRow == 0) inLastRow = contentConstraintCount;
            float size = 0f;
            for (int i = 0; i < inLastRow && content.childCount > 0; i++)
            {
                RectTransform old = (RectTransform)content.GetChild(content.childCount - 1);
                size = Mathf.Max(GetSize(old), size);
                prefabSource.ReturnObject(old);
                itemTypeEnd--;
            }
            m_ContentSize -= size;
            return size;
        }

        RectTransform InstantiateNextItem(int itemIdx)
        {
            RectTransform item = prefabSource.GetObject().transform as RectTransform;
            item.SetParent(content, false);
            item.gameObject.SetActive(true);
            item.SendMessage("ScrollCellIndex", itemIdx);
            return item;
        }

        /// <summary>The content's leading edge on the axis (0: the first row at the view's start).</summary>
        float ContentPosition { get { return GetDimension(content.anchoredPosition); } }

        void SetContentPosition(float value)
        {
            Vector2 p = content.anchoredPosition;
            Vector2 along = GetVector(1f);
            if (along.x != 0f) p.x = value; else p.y = value;
            content.anchoredPosition = p;
        }

        /// <summary>Along the axis: the view spans [-size, 0] when items run toward minus, else [0, size]; the content likewise from its leading edge.</summary>
        Bounds AxisBounds(float lead, float size)
        {
            float mid = directionSign < 0 ? lead - size / 2f : lead + size / 2f;
            return new Bounds(GetVector(mid), GetVector(size));
        }

        void LateUpdate()
        {
            if (content == null) return;
            UpdateItems(AxisBounds(0f, ViewSize), AxisBounds(ContentPosition, m_ContentSize));
            Hold();
        }

        /// <summary>Keeps the content from scrolling before the first item or past the last.</summary>
        void Hold()
        {
            float forward = ContentPosition * -directionSign;
            if (itemTypeEnd >= totalCount) forward = Mathf.Min(forward, m_ContentSize - ViewSize);
            if (itemTypeStart <= 0) forward = Mathf.Max(forward, 0f);
            SetContentPosition(forward * -directionSign);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            SetContentPosition(ContentPosition + GetDimension(eventData.delta));
        }
    }
}
