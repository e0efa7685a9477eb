// Stand-in for the DOTween plug-in (DG.Tweening): the shortcut tweens the scripts call on
// Transform, RectTransform, Graphic (Image, Text), Image, SpriteRenderer and Material.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener(target, duration);
            t.capture = () => start = get();
            t.apply = p => set(lerp(start, end, p));
            return t;
        }

        static float Lerp(float a, float b, float p) { return a + (b - a) * p; }
        static Vector2 Lerp(Vector2 a, Vector2 b, float p) { return new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p)); }
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p)); }
        static Color Lerp(Color a, Color b, float p) { return new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p)); }
        static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
        static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v; }
        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
        static Color WithAlpha(Color c, float a) { return new Color(c.r, c.g, c.b, a); }

        // Transform

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () => target.localScale, v => target.localScale = v, endValue, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () => target.position, v => target.position = Snap(v, snapping), endValue, Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () => target.position.y, v => { Vector3 p = target.position; p.y = Snap(v, snapping); target.position = p; }, endValue, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue, Lerp);
        }

        /// <summary>Fast turns each axis the short way round; FastBeyond360 goes straight to the given angles (0 to 360 is a full turn).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, end = endValue;
            Tweener t = new Tweener(target, duration);
            t.capture = () =>
            {
                start = target.eulerAngles;
                if (mode == RotateMode.Fast)
                    end = new Vector3(start.x + DeltaAngle(start.x, endValue.x), start.y + DeltaAngle(start.y, endValue.y), start.z + DeltaAngle(start.z, endValue.z));
            };
            t.apply = p => target.rotation = Quaternion.Euler(Lerp(start, end, p));
            return t;
        }

        /// <summary>Adds byValue over time on top of whatever else turns the object.</summary>
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 applied = Vector3.zero;
            Tweener t = new Tweener(target, duration);
            t.apply = p =>
            {
                Vector3 now = byValue * p;
                target.rotation = Quaternion.Euler(target.eulerAngles + (now - applied));
                applied = now;
            };
            return t;
        }

        /// <summary>Moves to endValue while hopping numJumps times, each jumpPower high; a Sequence as the plug-in gives.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            Vector3 start = Vector3.zero;
            Tweener hop = new Tweener(target, duration);
            hop.easeType = Ease.Linear;
            hop.capture = () => start = target.position;
            hop.apply = p =>
            {
                float q = p * numJumps;
                q -= (float)Math.Floor(q);
                if (p >= 1f) q = 0f;
                Vector3 v = Lerp(start, endValue, p);
                v.y += jumpPower * 4f * q * (1f - q);
                target.position = Snap(v, snapping);
            };
            Sequence s = DOTween.Sequence();
            s.Append(hop);
            return s;
        }

        /// <summary>Moves from the current position through the waypoints, at even speed along the path.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathMode, resolution and gizmoColor are never read here, and even a CatmullRom path
            // is measured by the straight distances between its waypoints; in the plug-in,
            // resolution sets how finely a curved path is divided, and gizmoColor colors the
            // path's editor gizmo.
            Vector3[] pts = null;
            float[] ends = null;
            Tweener t = new Tweener(target, duration);
            t.capture = () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = target.position;
                Array.Copy(path, 0, pts, 1, path.Length);
                ends = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++) ends[i] = ends[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            };
            t.apply = p =>
            {
                float total = ends[ends.Length - 1];
                if (pts.Length < 2 || total <= 0f) { target.position = pts[pts.Length - 1]; return; }
                float d = p * total;
                int i = 1;
                while (i < pts.Length - 1 && ends[i] < d) i++;
                float seg = ends[i] - ends[i - 1];
                float u = seg > 0f ? Mathf.Clamp01((d - ends[i - 1]) / seg) : 1f;
                if (pathType == PathType.CatmullRom)
                {
                    Vector3 p0 = pts[Math.Max(i - 2, 0)], p1 = pts[i - 1], p2 = pts[i], p3 = pts[Math.Min(i + 1, pts.Length - 1)];
                    float u2 = u * u, u3 = u2 * u;
                    target.position = 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
                }
                else
                {
                    target.position = Lerp(pts[i - 1], pts[i], u);
                }
            };
            return t;
        }

        // RectTransform

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () => target.sizeDelta, v => target.sizeDelta = snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v, endValue, Lerp);
        }

        // UI

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Make(target, duration, () => target.color, c => target.color = c, endValue, Lerp);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return Make(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue, Lerp);
        }

        // Sprites and materials

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Make(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);
        }
    }
}
