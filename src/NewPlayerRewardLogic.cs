/*
 * Holds a pool of new-player rewards and decides, from claim counts and dates in GameData, whether
 * a reward can be offered now. HasRewards checks whether the pool is used up and restarts it only
 * when the server's circle switch is on, then requires a day since the last claim. Show pushes the
 * reward dialog only over the home or game context.
 */
using System;
using System.Collections.Generic;
using Pelvavik;


//展示新手奖励
public class NewPlayerRewardLogic : BaseMonoSingleton<NewPlayerRewardLogic>, IDiaplayDialog
{
    /// <summary>
    /// Null until Initialize runs; HasRewards returns false while it is null or empty.
    /// </summary>
    Dictionary<int, string> mNewPlayerRewards;

    public void Initialize(Dictionary<int, string> newPlayerRewards)
    {
        mNewPlayerRewards = newPlayerRewards;
    }

    public bool HasRewards()
    {
        if (mNewPlayerRewards == null || mNewPlayerRewards.Count <= 0)
        {
            return false;
        }


        // The pool counts as used up when claims reach its size, e.g. 7 of 7. It also counts as
        // used up when at least that many days have passed since the first claim and the last
        // claim fell on a different day-of-year than today.
        if (GameData.GetNewPlayerRewardsTimes() >= mNewPlayerRewards.Count || (GameData.GetFirstGetNewPlayerRewardsTime() != default(DateTime) && DateTime.Now.GetToTatalDays(GameData.GetFirstGetNewPlayerRewardsTime()) >= mNewPlayerRewards.Count && GameData.GetLastGetNewPlayerRewardsTime().DayOfYear != DateTime.Now.DayOfYear))
        {
            //从重试重置池子
            if (!MonoSingleton<ServerConfig>.Instance.GetServerData().newPlayerReward.GetCircleSwitch())
            {
                return false;
            }
            // With the switch on, the claim count resets so the pool starts over.
            GameData.ResetGetNewPlayerRewardsTimes();
        }

        if(GameData.GetNewPlayerRewardsTimes() > 0)
        {
            //如果领取新手奖励的总天数大于池子总数则结束
            if (GameData.GetFirstGetNewPlayerRewardsTime() != default(DateTime) && DateTime.Now.GetToTatalDays(GameData.GetFirstGetNewPlayerRewardsTime()) > mNewPlayerRewards.Count)
            {
                return false;
            }
        }

        // Requires at least one day, as GetToTatalDays measures it, since the last claim.
        return DateTime.Now.GetToTatalDays(GameData.GetLastGetNewPlayerRewardsTime()) >= 1;
    }

    public string GetRewards()
    {
        // The key comes from GameData's reward index, not from the claim count.
        return mNewPlayerRewards.TryGet(GameData.GetNewPlayerRewardsIndex());
    }


    public bool NeedShow()
    {
        return HasRewards();
    }

    public bool Show()
    {
        if (NeedShow())
        {
            if ((PelvavikSceneManager.IsHome() && ContextManager.Instance.IsTargetContext(new HomeContext())) ||
                (PelvavikSceneManager.IsGame() && ContextManager.Instance.IsTargetContext(new GameContext())))
            {
                ContextManager.Instance.Push(new NewPlayerRewardsContext());
                return true;
            }

        }
        return false;
    }
}
