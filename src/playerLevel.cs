using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Tiered mission on the player level: each target level with its coins, one star per tier.
/// </summary>
[System.Serializable, ProtoContract]
public class playerLevel
{
    [ProtoMember(1)]
    public Dictionary<int, int> levelRewards = new Dictionary<int, int>();
}
