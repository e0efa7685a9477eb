using Pelvavik;

/// <summary>
/// Opens the Blendoku rules guide and carries no data.
/// </summary>
public class BlendokuGuideContext : PelvavikContext
{
    public BlendokuGuideContext() : base(UIType.BlendokuGuideView)
    {
    }
}
