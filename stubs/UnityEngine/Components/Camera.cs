// Stand-in for Unity's engine: Camera, as a plain orthographic camera looking along +z (rotation is
// not taken into account). Render draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.isActiveAndEnabled) continue;
                    if (camera.CompareTag("MainCamera")) return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        public bool orthographic { get; set; } = true;

        public float orthographicSize { get; set; } = 5f;

        /// <summary>The viewport rect, in fractions of the screen.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public RenderTexture targetTexture { get; set; }

        public void Render() { }

        /// <summary>The pixels the camera draws into: rect of the target texture, else of the screen.</summary>
        Rect PixelRect()
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
        }

        /// <summary>Screen pixels to world; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = PixelRect();
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * pixels.width / pixels.height;
            Vector3 origin = transform.position;
            return new Vector3(
                origin.x + ((position.x - pixels.x) / pixels.width * 2f - 1f) * halfWidth,
                origin.y + ((position.y - pixels.y) / pixels.height * 2f - 1f) * halfHeight,
                origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pixels = PixelRect();
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * pixels.width / pixels.height;
            Vector3 origin = transform.position;
            return new Vector3(
                pixels.x + ((position.x - origin.x) / halfWidth + 1f) / 2f * pixels.width,
                pixels.y + ((position.y - origin.y) / halfHeight + 1f) / 2f * pixels.height,
                position.z - origin.z);
        }
    }
}
