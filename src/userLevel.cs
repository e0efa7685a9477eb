using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

/// <summary>
/// The player level table: for each level, the experience needed to reach it from the level below
/// and the coins paid on reaching it. The highest level in the table is the last one.
/// </summary>
[System.Serializable, ProtoContract]
public class userLevel
{
    [ProtoMember(1)]
    public Dictionary<int, int> levelExp = new Dictionary<int, int>();

    [ProtoMember(2)]
    public Dictionary<int, int> levelCoin = new Dictionary<int, int>();

    public int GetMaxlevel()
    {
        return levelExp.Keys.Max();
    }

    public int GetLevelExp(int level)
    {
        return levelExp.GetValueOrDefault(level);
    }

    public int GetLevelUpCoin(int level)
    {
        return levelCoin.GetValueOrDefault(level);
    }
}
