using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A set of unlocked ids: game type names, or section ids for the section trial set. A set with a
/// prefs key saves itself there; the main set (no key) is saved inside GameData. A set made with
/// notify false never raises OnUnLockGames.
/// </summary>
public class GameUnlockData
{
    [JsonProperty("games")]
    public List<string> mUnlocks = new List<string>();

    private string mPrefsKey;
    private bool mNotify;

    /// <summary>
    /// Raised with the way and the id of each new unlock made with notify.
    /// </summary>
    public event Action<enUnlockGameType, string> OnUnLockGames;

    public GameUnlockData(string prefsKey, bool notify)
    {
        mPrefsKey = prefsKey;
        mNotify = notify;
    }

    public void ReadUnlockData()
    {
        mUnlocks = HPrefs.GetValue<List<string>>(mPrefsKey) ?? new List<string>();
    }

    public bool IsUnlock(string id)
    {
        return mUnlocks.Contains(id);
    }

    public void DoUnlockGame(string id, enUnlockGameType unlockType, bool notify = true)
    {
        if (IsUnlock(id))
        {
            return;
        }
        mUnlocks.Add(id);
        Save();
        if (notify && mNotify && OnUnLockGames != null)
        {
            OnUnLockGames(unlockType, id);
        }
    }

    public void DoUnlockGames(List<string> ids, enUnlockGameType unlockType)
    {
        foreach (var id in ids)
        {
            DoUnlockGame(id, unlockType);
        }
    }

    public bool RemoveUnlockGame(string id)
    {
        bool removed = mUnlocks.Remove(id);
        if (removed)
        {
            Save();
        }
        return removed;
    }

    private void Save()
    {
        if (!string.IsNullOrEmpty(mPrefsKey))
        {
            HPrefs.SetValue(mPrefsKey, mUnlocks);
        }
    }
}
