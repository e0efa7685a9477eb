// Stand-in for the EasyTouch plug-in (HedgehogTeam.EasyTouch): the static touch events, raised
// each frame from the engine's Input (mouse button 0 as finger 0) by a hidden
// driver, with the UI element under the finger picked the way a graphic raycaster does when the
// touch starts and kept until it ends (picked UI not auto-updated).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);

        static TouchStartHandler touchStart;
        static TouchDownHandler touchDown;
        static TouchUpHandler touchUp;
        static EasyTouch instance;
        static readonly Dictionary<int, GameObject> pickedAtStart = new Dictionary<int, GameObject>();

        public static event TouchStartHandler On_TouchStart { add { Ensure(); touchStart += value; } remove { touchStart -= value; } }
        public static event TouchDownHandler On_TouchDown { add { Ensure(); touchDown += value; } remove { touchDown -= value; } }
        public static event TouchUpHandler On_TouchUp { add { Ensure(); touchUp += value; } remove { touchUp -= value; } }

        bool mouseDown;
        Vector2 lastMouse;

        static void Ensure()
        {
            if (instance != null) return;
            // A new driver starts a new world: handlers left from one that was torn down go.
            touchStart = null;
            touchDown = null;
            touchUp = null;
            GameObject go = new GameObject("[EasyTouch]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<EasyTouch>();
        }

        void Update()
        {
            Vector2 pos = Input.mousePosition;
            bool down = Input.GetMouseButton(0);
            if (down && !mouseDown) Raise(0, 0, pos, Vector2.zero);
            else if (down) Raise(1, 0, pos, pos - lastMouse);
            else if (mouseDown) Raise(2, 0, pos, pos - lastMouse);
            mouseDown = down;
            lastMouse = pos;
        }

        static void Raise(int kind, int finger, Vector2 position, Vector2 delta)
        {
            GameObject picked;
            if (kind == 0 || !pickedAtStart.TryGetValue(finger, out picked)) pickedAtStart[finger] = picked = PickUI(position);
            if (kind == 2) pickedAtStart.Remove(finger);
            Gesture g = new Gesture
            {
                fingerIndex = finger,
                position = position,
                deltaPosition = delta,
                pickedUIElement = picked,
                isOverGui = picked != null,
            };
            if (kind == 0) { if (touchStart != null) touchStart(g); }
            else if (kind == 1) { if (touchDown != null) touchDown(g); }
            else if (touchUp != null) touchUp(g);
        }

        /// <summary>
        /// The topmost enabled raycast-target Graphic whose rectangle holds the screen point: on a
        /// canvas with a camera the point is taken into world space, else it is used as is. The one
        /// drawn last wins (higher canvas sortingOrder, then later in the hierarchy).
        /// </summary>
        static GameObject PickUI(Vector2 screen)
        {
            Graphic best = null;
            int bestOrder = 0;
            List<int> bestPath = null;
            Vector3[] corners = new Vector3[4];
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                if (!g.isActiveAndEnabled || !g.raycastTarget) continue;
                Canvas canvas = g.GetComponentInParent<Canvas>();
                Vector3 p = canvas != null && canvas.worldCamera != null ? canvas.worldCamera.ScreenToWorldPoint(screen) : (Vector3)screen;
                g.rectTransform.GetWorldCorners(corners);
                float minX = Mathf.Min(corners[0].x, corners[2].x), maxX = Mathf.Max(corners[0].x, corners[2].x);
                float minY = Mathf.Min(corners[0].y, corners[2].y), maxY = Mathf.Max(corners[0].y, corners[2].y);
                if (p.x < minX || p.x > maxX || p.y < minY || p.y > maxY) continue;
                int order = canvas != null ? canvas.sortingOrder : 0;
                List<int> path = HierarchyPath(g.transform);
                if (best == null || order > bestOrder || (order == bestOrder && ComparePaths(path, bestPath) > 0))
                {
                    best = g;
                    bestOrder = order;
                    bestPath = path;
                }
            }
            return best != null ? best.gameObject : null;
        }

        static List<int> HierarchyPath(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }
    }
}
