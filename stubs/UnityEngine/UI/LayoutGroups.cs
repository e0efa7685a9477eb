// Stand-in for Unity's engine: UnityEngine.UI layout groups (settings kept as state; children are
// not re-arranged).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1
        }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);

        public Constraint constraint { get; set; }

        public int constraintCount { get; set; } = 2;
    }
}
