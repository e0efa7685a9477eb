using Pelvavik;

/// <summary>
/// Opens the new features view and carries no data.
/// </summary>
public class NewFeaturesContext : BaseContext
{
    public NewFeaturesContext() : base(UIType.NewFeaturesView)
    {
    }
}
