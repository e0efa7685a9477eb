// Stand-in for the Unity UI Extensions package: NicerOutline, a text outline effect (its colour
// is kept as state; nothing is drawn).
namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
