/*
 * Shrinks the attached camera's viewport on cutout screens: at Start it picks cutoutSize or
 * normalSize using ScreenCutout.IsCutoutScreen and writes the result to Camera.rect.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class ScreenCutoutCamera : MonoBehaviour 
{
    private Camera _camera;
    /// <summary>
    /// Normalized x, y, width and height; the default leaves 2% at the bottom and 2% at the top,
    /// since 0.02 + 0.96 = 0.98.
    /// </summary>
    [SerializeField]
    private Vector4 cutoutSize = new Vector4(0,0.02f,1,0.96f);
    private void InitCamera()
    {
        if (_camera == null)
        {
            _camera = GetComponent<Camera>();
        }
    }

    [SerializeField]
    private Vector4 normalSize = new Vector4(0,0,1,1);


    /// <summary>
    /// The rect is applied only once, so a later resolution change is not picked up.
    /// </summary>
    private void Start()
    {
        RefreshViewRect();
    }

    public Vector4 GetViewrectSize()
    {
        return !ScreenCutout.IsCutoutScreen() ? normalSize : cutoutSize;
    }

    private void RefreshViewRect()
    {
        var rectSize = GetViewrectSize();
        
        //修改摄像机的ViewRect
        InitCamera();
        
        _camera.rect = new Rect(rectSize.x,rectSize.y,rectSize.z,rectSize.w);
        
    }
}
