using ProtoBuf;

/// <summary>
/// Daily mission: complete Target new levels today, for Reward coins.
/// </summary>
[System.Serializable, ProtoContract]
public class dailyPuzzleCompleted
{
    [ProtoMember(1)]
    public int Target;

    [ProtoMember(2)]
    public int Reward;
}
