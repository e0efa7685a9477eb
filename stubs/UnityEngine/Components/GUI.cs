// Stand-in for Unity's engine: the immediate-mode GUI (GUI, GUISkin, GUIUtility); it draws nothing
// and no control is ever hot or pressed. The copy buffer is kept in memory.
namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
    }

    public class GUI
    {
        public static GUISkin skin { get; set; }

        public static bool Button(Rect position, string text) { return false; }
    }

    public class GUIUtility
    {
        public static int hotControl { get; set; }

        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
