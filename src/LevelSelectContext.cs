using Pelvavik;

/// <summary>
/// Opens the level list of LevelManager's current section and carries no data.
/// </summary>
public class LevelSelectContext : BaseContext
{
    public LevelSelectContext() : base(UIType.LevelSelectView)
    {
    }
}
