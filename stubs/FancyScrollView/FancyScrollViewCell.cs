// Stand-in for the FancyScrollView plug-in: FancyScrollViewCell<TData, TContext>, the base of a
// view's cells.
using UnityEngine;

namespace FancyScrollView
{
    public class FancyScrollViewCell<TData, TContext> : MonoBehaviour where TContext : class
    {
        /// <summary>The index in the view's data this cell shows.</summary>
        public int DataIndex { get; set; }

        public virtual void SetContext(TContext context) { }

        public virtual void UpdateContent(TData itemData) { }

        /// <summary>position in [0, 1] across the view.</summary>
        public virtual void UpdatePosition(float position) { }

        public virtual void SetVisible(bool visible) { gameObject.SetActive(visible); }
    }
}
