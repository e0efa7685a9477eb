using System;
using System.Collections;
using UnityEngine;

namespace Kami
{
    /// <summary>
    /// The circle that spreads a new color over the board: it grows from the tapped point, along
    /// the given curve, until it covers the whole game rect, then calls back.
    /// </summary>
    public class KamiMask : MonoBehaviour
    {
        public SpriteRenderer circle;

        private Rect gameRect;

        public bool IsAnimRunning { get; private set; }

        /// <summary>
        /// The color of the circle (SetCircleColor).
        /// </summary>
        public Color CurrentColor { get; private set; }

        public void SetGameRect(Rect rect)
        {
            gameRect = rect;
        }

        public void SetCircleColor(Color color)
        {
            CurrentColor = color;
            circle.color = color;
        }

        public void SetCirclePosition(Vector3 position)
        {
            circle.transform.position = new Vector3(position.x, position.y, circle.transform.position.z);
        }

        /// <summary>
        /// The curve runs from its first key to its last key time, in seconds, and gives the share
        /// of the full diameter at each time.
        /// </summary>
        public void StartZoomInCircle(AnimationCurve curve, Action onDone)
        {
            StartCoroutine(ZoomInCircle(curve, onDone));
        }

        private IEnumerator ZoomInCircle(AnimationCurve curve, Action onDone)
        {
            IsAnimRunning = true;
            // The full circle reaches the corner of the game rect farthest from its centre.
            Vector2 center = circle.transform.position;
            float dx = Mathf.Max(Mathf.Abs(center.x - gameRect.xMin), Mathf.Abs(center.x - gameRect.xMax));
            float dy = Mathf.Max(Mathf.Abs(center.y - gameRect.yMin), Mathf.Abs(center.y - gameRect.yMax));
            float diameter = new Vector2(dx, dy).magnitude * 2;
            float duration = curve.keys[curve.keys.Length - 1].time;
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                circle.transform.localScale = Vector3.one * (diameter * curve.Evaluate(time));
                yield return null;
            }
            circle.transform.localScale = Vector3.one * (diameter * curve.Evaluate(duration));
            IsAnimRunning = false;
            onDone();
        }

        /// <summary>
        /// Stops a running circle and hides it.
        /// </summary>
        public void ResetMask()
        {
            StopAllCoroutines();
            IsAnimRunning = false;
            circle.transform.localScale = Vector3.zero;
        }
    }
}
