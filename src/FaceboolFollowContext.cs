using Pelvavik;

/// <summary>
/// Opens the Facebook follow view and carries no data.
/// </summary>
public class FaceboolFollowContext : BaseContext
{
    public FaceboolFollowContext() : base(UIType.FaceboolFollowView)
    {
    }
}
