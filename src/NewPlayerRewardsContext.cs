using Pelvavik;

/// <summary>
/// Opens the new player rewards view. watchVideo starts false and is set once the player has
/// watched the video for the doubled reward.
/// </summary>
public class NewPlayerRewardsContext : BaseContext
{
    public bool watchVideo;

    public NewPlayerRewardsContext() : base(UIType.NewPlayerRewardsView)
    {
    }
}
