using ProtoBuf;

/// <summary>
/// The targets and rewards of the missions screen, one block per row.
/// </summary>
[System.Serializable, ProtoContract]
public class missionSettings
{
    [ProtoMember(1)]
    public dailyGameTime dailyGameTime;

    [ProtoMember(2)]
    public dailyHint dailyHint;

    [ProtoMember(3)]
    public dailyPuzzleCompleted dailyPuzzleCompleted;

    [ProtoMember(4)]
    public dailyVideo dailyVideo;

    [ProtoMember(5)]
    public puzzleCompleted puzzleCompleted;

    [ProtoMember(6)]
    public playerLevel playerLevel;

    [ProtoMember(7)]
    public unlock unlock;
}
