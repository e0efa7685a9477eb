// Stand-in for Unity's engine: Sprite (a blank one is 100 x 100 pixels at 100 pixels per unit).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Rect rect { get { return new Rect(0, 0, 100, 100); } }

        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); } }
    }
}
