using System;
using System.Collections.Generic;

/// <summary>
/// Shared records of the missions, kept in prefs under PUZZLEBOX_TASK_DATA plus the mission's name.
/// A daily value is saved with its day and reads 0 on any other day, so daily missions start again
/// each day. A tiered mission pays each target of its levelRewards in turn, smallest first, and
/// keeps the number of tiers claimed (its stars) under its star key. Status: 0 target not reached
/// (go now), 1 reward to claim, 2 claimed (finished).
/// </summary>
public class TaskData
{
    protected const string KEY = "PUZZLEBOX_TASK_DATA";

    protected static int Today()
    {
        return (DateTime.Now.Date - new DateTime(1970, 1, 1)).Days;
    }

    protected static int GetDailyValue(string name)
    {
        return HPrefs.GetValue<int>(KEY + name + "_DAY") == Today() ? HPrefs.GetValue<int>(KEY + name) : 0;
    }

    protected static void SetDailyValue(string name, int value)
    {
        HPrefs.SetValue(KEY + name + "_DAY", Today());
        HPrefs.SetValue(KEY + name, value);
    }

    /// <summary>
    /// The status of a daily mission from its progress, its target and today's claim.
    /// </summary>
    protected static int GetDailyStatus(string name, int progress, int target)
    {
        if (GetDailyValue(name + "Claimed") != 0)
        {
            return 2;
        }
        return progress >= target ? 1 : 0;
    }

    protected static void ClaimDaily(string name)
    {
        SetDailyValue(name + "Claimed", 1);
        RewardChanged();
    }

    /// <summary>
    /// The target of the first unclaimed tier; once all are claimed, the last one.
    /// </summary>
    protected static int GetTierTarget(string starKey, Dictionary<int, int> levelRewards)
    {
        var targets = new List<int>(levelRewards.Keys);
        targets.Sort();
        return targets[Math.Min(HPrefs.GetValue<int>(starKey), targets.Count - 1)];
    }

    protected static int GetTierStatus(string starKey, Dictionary<int, int> levelRewards, int progress)
    {
        if (HPrefs.GetValue<int>(starKey) >= levelRewards.Count)
        {
            return 2;
        }
        return progress >= GetTierTarget(starKey, levelRewards) ? 1 : 0;
    }

    protected static void ClaimTier(string starKey)
    {
        HPrefs.SetValue(starKey, HPrefs.GetValue<int>(starKey) + 1);
        RewardChanged();
    }

    /// <summary>
    /// Tells the mission buttons to check again for a reward to claim.
    /// </summary>
    protected static void RewardChanged()
    {
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.TASK_NEW_REWARD);
    }
}
