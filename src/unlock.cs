using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Missions for unlocking a game: the coins for each game, keyed by its GameType name.
/// </summary>
[System.Serializable, ProtoContract]
public class unlock
{
    [ProtoMember(1)]
    public Dictionary<string, int> unlockGameCoin = new Dictionary<string, int>();
}
