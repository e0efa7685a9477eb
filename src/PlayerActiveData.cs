using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// When the player was last in the app, and how many new levels were completed on each day
/// ("yyyy-MM-dd"). Kept under its own prefs key and written on every update.
/// </summary>
public class PlayerActiveData
{
    [JsonProperty("lastOnline")]
    public DateTime mLastOnlineTime;

    [JsonProperty("levels")]
    public Dictionary<string, int> mLevelsHistory = new Dictionary<string, int>();

    /// <summary>
    /// Counts one more completed level for today.
    /// </summary>
    public void UpdateLevelsHistory()
    {
        var today = DateTime.Now.ToString("yyyy-MM-dd");
        mLevelsHistory[today] = mLevelsHistory.GetValueOrDefault(today) + 1;
        Save();
    }

    public void UpdateLastOnlineTime()
    {
        mLastOnlineTime = DateTime.Now;
        Save();
    }

    private void Save()
    {
        HPrefs.SetValue("PUZZLEBOX_PLAYER_ACTIVEDATA", this);
    }
}
