// Stand-in for Unity's engine: Screen (a 1080x1920 portrait phone).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}
