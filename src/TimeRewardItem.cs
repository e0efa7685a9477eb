using ProtoBuf;

/// <summary>
/// One slot-machine reward ("coin20", "xp10", "halfOff1", ...) and its weight in the draw.
/// </summary>
[System.Serializable, ProtoContract]
public class TimeRewardItem
{
    [ProtoMember(1)]
    public string rewardStr;

    [ProtoMember(2)]
    public int weight;
}
