// Stand-in for Unity's engine: Physics2D point casts, Collider2D, BoxCollider2D, PolygonCollider2D
// and RaycastHit2D. A box collider is hit inside its world rectangle (size and offset scaled by the
// object's scale).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 offset { get; set; }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 position = transform.position;
            float cx = position.x + offset.x * scale.x, cy = position.y + offset.y * scale.y;
            float hw = Mathf.Abs(size.x * scale.x) / 2f, hh = Mathf.Abs(size.y * scale.y) / 2f;
            return point.x >= cx - hw && point.x <= cx + hw && point.y >= cy - hh && point.y <= cy + hh;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public class Physics2D
    {
        /// <summary>The first enabled collider on a layer in layerMask that holds origin. The ray is
        /// tested at its origin only: the scripts cast with a zero direction, a point test.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.isActiveAndEnabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.OverlapPoint(origin)) return new RaycastHit2D { collider = collider };
            }
            return new RaycastHit2D();
        }
    }
}
