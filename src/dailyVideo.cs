using ProtoBuf;

/// <summary>
/// Daily mission: watch Target rewarded videos today; Reward names the prize (an hour of half-price
/// hints).
/// </summary>
[System.Serializable, ProtoContract]
public class dailyVideo
{
    [ProtoMember(1)]
    public int Target;

    [ProtoMember(2)]
    public string Reward;
}
