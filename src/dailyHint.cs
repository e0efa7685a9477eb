using ProtoBuf;

/// <summary>
/// Daily mission: use Target hints today; Reward names the prize (an hour of half-price hints).
/// </summary>
[System.Serializable, ProtoContract]
public class dailyHint
{
    [ProtoMember(1)]
    public int Target;

    [ProtoMember(2)]
    public string Reward;
}
