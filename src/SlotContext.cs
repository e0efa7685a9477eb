/*
 * Context for the slot view; its reward list is read from the server config's timed rewards at
 * construction, and both flags start false.
 */
using System.Collections.Generic;
using Pelvavik;
using UnityEngine;

public class SlotContext : BaseContext
{
    public List<TimeRewardItem> rewards;
    public bool secondTime = false;
    public bool watchBtnClicked = false;

    public SlotContext() : base(UIType.SlotView)
    {
        this.rewards = MonoSingleton<ServerConfig>.GetInstance().ServerData.timedReward.GetRewards();
    }
}
