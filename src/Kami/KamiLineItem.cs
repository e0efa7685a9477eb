/*
 * Wraps the line's LineRenderer so the board can set its points, width, color and draw order. The
 * renderer is fetched in Awake, so every setter needs Awake to have run first.
 */
using UnityEngine;

namespace Kami
{
    /// <summary>
    /// A grid line of the board (linePrefab, drawn by its LineRenderer).
    /// </summary>
    public class KamiLineItem : MonoBehaviour
    {
        private LineRenderer lineRenderer;

        public int SortingOrder
        {
            set { lineRenderer.sortingOrder = value; }
        }

        void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();
        }

        public void SetLineWidth(float width)
        {
            lineRenderer.startWidth = width;
            lineRenderer.endWidth = width;
        }

        public void SetPositions(Vector3[] positions)
        {
            // The count is set first so the renderer draws exactly these points, with none left
            // over from an earlier call.
            lineRenderer.positionCount = positions.Length;
            lineRenderer.SetPositions(positions);
        }

        public void SetLineColor(Color color)
        {
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
        }
    }
}
