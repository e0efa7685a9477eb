/// <summary>
/// How a view covers the screen: FULL views fill it, POPUP views sit over the view below. Global,
/// so that files importing both Pelvavik and UnityEngine name it without ambiguity.
/// </summary>
public enum CameraType
{
    FULL,
    POPUP,
}
