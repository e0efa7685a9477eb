using System;
using System.Collections.Generic;

/// <summary>
/// Honor tiers by player level: the player holds the highest tier whose level he has reached. The
/// share of players passed is worked out from how far up the level table the player is. The last
/// honor and the last share shown are kept in prefs, so the views can show a change.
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
    /// Updates the share of players passed: the player's level over the highest level, in percent,
    /// at most 99.
    /// </summary>
    public static void getUserExceed(Action<bool> callback = null)
    {
        var playerData = GameData.GetPlayerData();
        float passed = (float)Math.Round(99f * playerData.Level / playerData.GetMaxLevel());
        HPrefs.SetValue("KEY_PASSED_PLAYERS", passed);
        if (callback != null)
        {
            callback(true);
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
