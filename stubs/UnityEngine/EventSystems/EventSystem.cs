// Stand-in for Unity's engine: UnityEngine.EventSystems.EventSystem, plus a simulated finger
// (Simulate*) that start/ and tests use to press, drag and release on UI objects the way
// Unity's touch input module sends the events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem, as in Unity.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public int pixelDragThreshold { get; set; } = 10;

        protected override void OnEnable()
        {
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>True while the simulated finger is over a UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            return finger != null && finger.pointerEnter != null;
        }

        /// <summary>The finger's data while it touches the screen (or hovers, after SimulatePointerEnter).</summary>
        static PointerEventData finger;
        static bool fingerDown;

        static PointerEventData Finger(Vector2 screenPos)
        {
            if (finger == null)
            {
                finger = new PointerEventData { button = PointerEventData.InputButton.Left, position = screenPos };
            }
            finger.delta = screenPos - finger.position;
            finger.position = screenPos;
            return finger;
        }

        /// <summary>The finger touches down on target at screenPos: enter, then pointer down (bubbling up
        /// the parents; a click handler above takes the press when no down handler does).</summary>
        public static void SimulatePointerDown(GameObject target, Vector2 screenPos)
        {
            PointerEventData data = Finger(screenPos);
            fingerDown = true;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = screenPos;
            if (data.pointerEnter != target)
            {
                HandlePointerExitAndEnter(data, target);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            }
            data.pointerPress = pressed;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
        }

        /// <summary>The finger moves to screenPos over the object over (null: over nothing): exit and
        /// enter as the hovered object changes; while down, begin drag once past the drag threshold,
        /// then drag.</summary>
        public static void SimulateDrag(GameObject over, Vector2 screenPos)
        {
            PointerEventData data = Finger(screenPos);
            HandlePointerExitAndEnter(data, over);
            if (!fingerDown || data.pointerDrag == null) return;
            if (!data.dragging)
            {
                int threshold = current != null ? current.pixelDragThreshold : 10;
                if (!data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= threshold * threshold)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                    data.dragging = true;
                }
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }

        /// <summary>The finger lifts at screenPos over the object over: pointer up to the pressed object,
        /// click when over still leads to it, end drag, then exit, and the finger is gone.</summary>
        public static void SimulatePointerUp(GameObject over, Vector2 screenPos)
        {
            PointerEventData data = Finger(screenPos);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
            ExecuteEvents.ExecuteHierarchy(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = null;
            finger = null;
            fingerDown = false;
        }

        /// <summary>A tap on target at its position: down then up.</summary>
        public static void SimulateClick(GameObject target)
        {
            Vector2 screenPos = target.transform.position;
            SimulatePointerDown(target, screenPos);
            SimulatePointerUp(target, screenPos);
        }

        /// <summary>Exit for the hovered objects the pointer leaves, enter for those it comes into,
        /// up to the parent they share.</summary>
        static void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnter)
        {
            if (newEnter == null || data.pointerEnter == null)
            {
                foreach (GameObject hovered in data.hovered.ToArray())
                {
                    ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
                }
                data.hovered.Clear();
                if (newEnter == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnter) return;
            GameObject commonRoot = FindCommonRoot(data.pointerEnter, newEnter);
            if (data.pointerEnter != null)
            {
                for (Transform t = data.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (commonRoot != null && commonRoot.transform == t) break;
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnter;
            for (Transform t = newEnter.transform; t != null && t.gameObject != commonRoot; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null) return null;
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
            {
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                {
                    if (t1 == t2) return t1.gameObject;
                }
            }
            return null;
        }
    }
}
