using System;
using System.Collections.Generic;

/// <summary>
/// Honor tiers by player level: the player holds the highest tier whose level he has reached. The
/// last honor and the last share shown are kept in prefs, so the views can show a change.
/// </summary>
public static class HonorManager
{
    private static readonly List<int> honorLevels = new List<int> { 0, 2, 4, 6, 9, 12, 16, 20, 25 };

    public static List<int> getHonorLevels()
    {
        return honorLevels;
    }

    public static int getCurrentHonor()
    {
        int level = GameData.GetPlayerData().Level;
        return honorLevels.FindLastIndex(l => l <= level);
    }

    public static int getLastHonor()
    {
        return HPrefs.GetValue<int>("KEY_LAST_HONOR");
    }

    public static void setLastHonor(int honor)
    {
        HPrefs.SetValue("KEY_LAST_HONOR", honor);
    }

    /// <summary>
    /// The share of players passed is a figure only the game's server gives; none is reached here, so
    /// this reports failure and stores nothing.
    /// </summary>
    public static void getUserExceed(Action<bool> callback = null)
    {
        if (callback != null)
        {
            callback(false);
        }
    }

    public static float getPassedPlayers()
    {
        return HPrefs.GetValue<float>("KEY_PASSED_PLAYERS");
    }

    public static float getLastPassedPlayers()
    {
        return HPrefs.GetValue<float>("KEY_LAST_PASSED_PLAYERS");
    }

    public static void setLastPassedPlayers(float passed)
    {
        HPrefs.SetValue("KEY_LAST_PASSED_PLAYERS", passed);
    }
}
