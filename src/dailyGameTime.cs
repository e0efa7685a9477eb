using ProtoBuf;

/// <summary>
/// Daily mission: play games for Target minutes today, for Reward coins.
/// </summary>
[System.Serializable, ProtoContract]
public class dailyGameTime
{
    [ProtoMember(1)]
    public int Target;

    [ProtoMember(2)]
    public int Reward;
}
