using Pelvavik;

/// <summary>
/// Opens the missions view and carries no data.
/// </summary>
public class MissionContext : BaseContext
{
    public MissionContext() : base(UIType.MissionView)
    {
    }
}
