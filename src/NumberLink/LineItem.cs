/*
 * Component wrapping the LineRenderer on the same GameObject: sets width, colour and positions,
 * shifts a line sideways and checks its colour. Static overloads take a GameObject and do nothing
 * when it is null or has no LineItem. HasSameColor is what NumberLinkGame uses to treat
 * hint-coloured lines as undeletable.
 */
using UnityEngine;

namespace NumberLink
{
    public class LineItem : MonoBehaviour
    {
        /// <summary>
        /// Last width given to SetLineWidth; AdjustLinePosition shifts by this amount, so it is 0
        /// until SetLineWidth runs.
        /// </summary>
        private float lineOffset;

        public void SetLineWidth(float lineWidth)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            lineRenderer.startWidth = lineWidth;
            lineRenderer.endWidth = lineWidth;
            lineOffset = lineWidth;
        }

        public void SetPositions(Vector3[] positions, Color color)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
            lineRenderer.SetPositions(positions);
        }

        public void SetPositions(Vector3[] positions)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            lineRenderer.SetPositions(positions);
        }
        
        public static void SetPositions(GameObject obj, Vector3[] positions)
        {
            if(obj != null)
            {
                LineItem lineItem = obj.GetComponent<LineItem>();
                if(lineItem != null)
                {
                    lineItem.SetPositions(positions);
                }
            }
        }

        public static void SetPositions(GameObject obj, Vector3[] positions, Color color)
        {
            if (obj != null)
            {
                LineItem lineItem = obj.GetComponent<LineItem>();
                if (lineItem != null)
                {
                    lineItem.SetPositions(positions, color);
                }
            }
        }

        /// <summary>
        /// Reads all current points, moves each by one line width in the direction (Top raises
        /// world y) and writes them back.
        /// </summary>
        public void AdjustLinePosition(Direction direction)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            Vector3[] positions = new Vector3[lineRenderer.positionCount];
            int count = lineRenderer.GetPositions(positions);
            GameUtils.AdjustPositions(positions, lineOffset, direction);
            lineRenderer.SetPositions(positions);
        }

        public static void AdjustLinePosition(GameObject obj, Direction direction)
        {
            if(obj == null)
            {
                return;
            }
            LineItem lineItem = obj.GetComponent<LineItem>();
            if(lineItem != null)
            {
                lineItem.AdjustLinePosition(direction);
            }
        }

        /// <summary>
        /// Compares only startColor; endColor is not checked.
        /// </summary>
        public bool HasSameColor(Color color)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            return lineRenderer.startColor == color;
        }

        /// <summary>
        /// A null object or one without LineItem counts as a different colour, so NumberLinkGame
        /// treats it as deletable.
        /// </summary>
        public static bool HasSameColor(GameObject obj, Color color)
        {
            if(obj == null)
            {
                return false;
            }
            LineItem lineItem = obj.GetComponent<LineItem>();
            return lineItem != null && lineItem.HasSameColor(color);
        }

        public void SetLineColor(Color color)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
        }
    }
}
