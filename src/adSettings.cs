using ProtoBuf;

/// <summary>
/// Ads: rewarded videos a day and their coins, the player level from which the level-up reward
/// offers a video, the chance of showing the level-end interstitial after a delay, and the switch
/// of the in-house promotion ads.
/// </summary>
[System.Serializable, ProtoContract]
public class adSettings
{
    [ProtoMember(1)]
    public int videoTimes;

    [ProtoMember(2)]
    public int videoReward;

    [ProtoMember(3)]
    public int levelUpVideo;

    [ProtoMember(4)]
    public float insertDelayProbability;

    [ProtoMember(5)]
    public bool innerAds;

    public bool IsInnerAdsSwitchOn()
    {
        return innerAds;
    }
}
