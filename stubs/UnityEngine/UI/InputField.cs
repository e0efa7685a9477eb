// Stand-in for Unity's engine: UnityEngine.UI.InputField (the scripts only hold references to it).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
    }
}
