using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// For each game (by GameType name), the player level that unlocks it and its price in coins
/// before that level.
/// </summary>
[System.Serializable, ProtoContract]
public class gameUnclock
{
    [ProtoMember(1)]
    public Dictionary<string, int> unlockLevel = new Dictionary<string, int>();

    [ProtoMember(2)]
    public Dictionary<string, int> unlockCoin = new Dictionary<string, int>();

    /// <summary>
    /// The games unlocked at this player level or below.
    /// </summary>
    public List<string> GetLessEqualLevelGames(int level)
    {
        var games = new List<string>();
        foreach (var item in unlockLevel)
        {
            if (item.Value <= level)
            {
                games.Add(item.Key);
            }
        }
        return games;
    }

    public int GetUnlockGameLevel(string gameType)
    {
        return unlockLevel.GetValueOrDefault(gameType);
    }

    public int GetUnlockGameCoin(string gameType)
    {
        return unlockCoin.GetValueOrDefault(gameType);
    }
}
