using ProtoBuf;

/// <summary>
/// Settings that are one number each: the coins a new player starts with, the price of a hint, the
/// seconds before the hint button is pointed out, the multiplier of the level-up video reward, and
/// the level a trial of a game or of a section lets the player reach.
/// </summary>
[System.Serializable, ProtoContract]
public class globalSettings
{
    [ProtoMember(1)]
    public int initialCoin;

    [ProtoMember(2)]
    public int hintCost;

    [ProtoMember(3)]
    public int hintGuideTime;

    [ProtoMember(4)]
    public int levelUpReward;

    [ProtoMember(5)]
    public int temporaryUnlockLevel;

    [ProtoMember(6)]
    public int trialSectionLevel;
}
