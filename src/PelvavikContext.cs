using Pelvavik;

/// <summary>
/// Base of the contexts a game scene pushes for its own popups (BlendokuGuideContext); carries
/// only the view type.
/// </summary>
public class PelvavikContext : BaseContext
{
    public PelvavikContext(UIType viewType) : base(viewType)
    {
    }
}
