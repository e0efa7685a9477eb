namespace Pelvavik
{
    /// <summary>
    /// Canvas settings of one view type.
    /// </summary>
    public class CanvansConfig
    {
        public CameraType cameraType;

        public CanvansConfig(CameraType cameraType)
        {
            this.cameraType = cameraType;
        }
    }
}
