using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The free slot machine: it can be spun every time minutes, and draws one of rewards by weight.
/// </summary>
[System.Serializable, ProtoContract]
public class timedReward
{
    [ProtoMember(1)]
    public int time;

    [ProtoMember(2)]
    public List<TimeRewardItem> rewards = new List<TimeRewardItem>();

    public List<TimeRewardItem> GetRewards()
    {
        return rewards;
    }

    /// <summary>
    /// Draws a reward by weight; index is its place in rewards.
    /// </summary>
    public TimeRewardItem GetLuckReward(out int index)
    {
        int total = 0;
        foreach (var item in rewards)
        {
            total += item.weight;
        }
        int roll = UnityEngine.Random.Range(0, total);
        for (index = 0; index < rewards.Count - 1; index++)
        {
            roll -= rewards[index].weight;
            if (roll < 0)
            {
                break;
            }
        }
        return rewards[index];
    }

    /// <summary>
    /// The rank of this coin amount among the coin rewards, smallest first: with coin10, coin20 and
    /// coin50, coin20 gives 1. -1 when no coin reward has this amount.
    /// </summary>
    public int GetCoinIndex(int coin)
    {
        var coins = new List<int>();
        foreach (var item in rewards)
        {
            string type;
            int value;
            if (item.rewardStr.SplitReward(out type, out value) && type == "coin" && !coins.Contains(value))
            {
                coins.Add(value);
            }
        }
        coins.Sort();
        return coins.IndexOf(coin);
    }
}
