// Stand-in for the EasyTouch plug-in (HedgehogTeam.EasyTouch): Gesture, what each touch event carries.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        /// <summary>Screen position of the finger.</summary>
        public Vector2 position;
        /// <summary>Screen movement since the previous frame.</summary>
        public Vector2 deltaPosition;
        public bool isOverGui;
        public GameObject pickedUIElement;

        /// <summary>The screen point as a world point seen by the main camera.</summary>
        public Vector3 GetTouchToWorldPoint(Vector3 position3D)
        {
            return Camera.main.ScreenToWorldPoint(position3D);
        }
    }
}
