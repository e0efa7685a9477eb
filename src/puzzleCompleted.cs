using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Tiered mission on the levels completed in all: each target (a count of levels) with its coins,
/// one star per tier.
/// </summary>
[System.Serializable, ProtoContract]
public class puzzleCompleted
{
    [ProtoMember(1)]
    public Dictionary<int, int> levelRewards = new Dictionary<int, int>();
}
