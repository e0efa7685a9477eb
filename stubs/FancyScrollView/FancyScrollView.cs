// Stand-in for the FancyScrollView plug-in: FancyScrollView<TData, TContext>, a view that lays its
// cells out by a scroll position. Cells are copies of cellBase (made under its parent); a cell at
// data index i gets position (i - scroll position) * cellInterval + cellOffset and is shown
// while that lies in [0, 1]; with loop the data wraps round.
using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollView
{
    public class FancyScrollView<TData, TContext> : MonoBehaviour where TContext : class
    {
        [SerializeField, Range(float.Epsilon, 1f)] protected float cellInterval = 0.2f;
        [SerializeField, Range(0f, 1f)] protected float cellOffset = 0.5f;
        [SerializeField] protected bool loop = true;
        [SerializeField] protected GameObject cellBase;

        protected List<TData> cellData = new List<TData>();
        protected TContext context;

        readonly List<FancyScrollViewCell<TData, TContext>> cells = new List<FancyScrollViewCell<TData, TContext>>();
        float currentPosition;

        protected void SetContext(TContext context)
        {
            this.context = context;
            foreach (FancyScrollViewCell<TData, TContext> cell in cells) cell.SetContext(context);
        }

        /// <summary>Redraws every cell's content at the current position.</summary>
        protected void UpdateContents() { Refresh(currentPosition, true); }

        protected void UpdatePosition(float position) { Refresh(position, false); }

        void Refresh(float position, bool forceContent)
        {
            currentPosition = position;
            if (cellBase == null || cellInterval <= 0f) return;
            int count = Mathf.FloorToInt(1f / cellInterval) + 1;
            while (cells.Count < count) cells.Add(MakeCell());

            int first = Mathf.CeilToInt(position - cellOffset / cellInterval);
            int n = cellData == null ? 0 : cellData.Count;
            bool[] used = new bool[count];
            for (int k = 0; k < count; k++)
            {
                int index = first + k;
                float cellPosition = (index - position) * cellInterval + cellOffset;
                int dataIndex = loop && n > 0 ? ((index % n) + n) % n : index;
                if (cellPosition > 1f || dataIndex < 0 || dataIndex >= n) continue;
                int slot = ((index % count) + count) % count;
                FancyScrollViewCell<TData, TContext> cell = cells[slot];
                used[slot] = true;
                if (forceContent || cell.DataIndex != dataIndex || !cell.gameObject.activeSelf)
                {
                    cell.DataIndex = dataIndex;
                    cell.SetVisible(true);
                    cell.UpdateContent(cellData[dataIndex]);
                }
                cell.UpdatePosition(cellPosition);
            }
            for (int slot = 0; slot < count; slot++)
                if (!used[slot]) cells[slot].SetVisible(false);
        }

        FancyScrollViewCell<TData, TContext> MakeCell()
        {
            cellBase.SetActive(false);
            GameObject go = Instantiate(cellBase, cellBase.transform.parent);
            FancyScrollViewCell<TData, TContext> cell = go.GetComponent<FancyScrollViewCell<TData, TContext>>();
            cell.SetContext(context);
            cell.DataIndex = -1;
            cell.SetVisible(false);
            return cell;
        }
    }
}
