using Pelvavik;

/// <summary>
/// Opens the level settlement view for a finished level. The view reads the level from
/// LevelManager, so only whether it was newly completed is kept. canClickVideo starts true and is
/// cleared once a reward video starts; addedCoin is the level-up reward the view paid.
/// </summary>
public class LevelSettlementContext : BaseContext
{
    public bool CompletedNewLevel;
    public bool canClickVideo = true;
    public bool videoWatched;
    public int addedCoin;

    public LevelSettlementContext(GameType gameType, int section, int level, bool completedNewLevel) : base(UIType.LevelSettleMentView)
    {
        CompletedNewLevel = completedNewLevel;
    }
}
