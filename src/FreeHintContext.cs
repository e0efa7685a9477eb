using Pelvavik;

/// <summary>
/// Opens the free hint view and carries no data.
/// </summary>
public class FreeHintContext : BaseContext
{
    public FreeHintContext() : base(UIType.FreeHintView)
    {
    }
}
