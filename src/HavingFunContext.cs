using Pelvavik;

/// <summary>
/// Opens the having-fun (rate us) view and carries no data.
/// </summary>
public class HavingFunContext : BaseContext
{
    public HavingFunContext() : base(UIType.HavingFunView)
    {
    }
}
