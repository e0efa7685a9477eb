using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The new-player gift pool: one reward string ("coin50", "xp20", "halfOff1", ...) per day of
/// claiming, from index 0. With circle on, the pool starts again after its last day.
/// </summary>
[System.Serializable, ProtoContract]
public class newPlayerReward
{
    [ProtoMember(1)]
    public Dictionary<int, string> rewards = new Dictionary<int, string>();

    [ProtoMember(2)]
    public bool circle;

    public Dictionary<int, string> GetRewards()
    {
        return rewards;
    }

    public bool GetCircleSwitch()
    {
        return circle;
    }

    /// <summary>
    /// True when this coin amount is the largest coin reward of the pool, the one with the big
    /// icon.
    /// </summary>
    public bool IsLastCoinIndex(int coin)
    {
        int max = -1;
        foreach (var reward in rewards.Values)
        {
            string type;
            int value;
            if (reward.SplitReward(out type, out value) && type == "coin" && value > max)
            {
                max = value;
            }
        }
        return coin == max;
    }
}
