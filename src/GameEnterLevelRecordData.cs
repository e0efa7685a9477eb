using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The levels the player has ever started, as "section-level" (level from 1) per game type name.
/// Kept under its own prefs key, read when made and written on every change.
/// </summary>
public class GameEnterLevelRecordData
{
    private const string KEY = "PUZZLEBOX_ENTER_LEVEL_DATA";

    [JsonProperty("games")]
    public Dictionary<string, List<string>> mEnterLevels;

    public GameEnterLevelRecordData()
    {
        mEnterLevels = HPrefs.GetValue<Dictionary<string, List<string>>>(KEY) ?? new Dictionary<string, List<string>>();
    }

    public bool HasEnterGame(GameType gameType)
    {
        return mEnterLevels.ContainsKey(gameType.ToString());
    }

    /// <summary>
    /// Records a level start; true when this level had never been started.
    /// </summary>
    public bool AddEnterLevel(GameType gameType, int sectionId, int level)
    {
        List<string> levels;
        if (!mEnterLevels.TryGetValue(gameType.ToString(), out levels))
        {
            levels = new List<string>();
            mEnterLevels.Add(gameType.ToString(), levels);
        }
        var record = sectionId + "-" + level;
        if (levels.Contains(record))
        {
            return false;
        }
        levels.Add(record);
        Save();
        return true;
    }

    /// <summary>
    /// Exchanges the records of two games.
    /// </summary>
    public void SwapEnterLevelLog(GameType g1, GameType g2)
    {
        List<string> levels1, levels2;
        mEnterLevels.TryGetValue(g1.ToString(), out levels1);
        mEnterLevels.TryGetValue(g2.ToString(), out levels2);
        mEnterLevels.Remove(g1.ToString());
        mEnterLevels.Remove(g2.ToString());
        if (levels2 != null) mEnterLevels.Add(g1.ToString(), levels2);
        if (levels1 != null) mEnterLevels.Add(g2.ToString(), levels1);
        Save();
    }

    private void Save()
    {
        HPrefs.SetValue(KEY, mEnterLevels);
    }
}
