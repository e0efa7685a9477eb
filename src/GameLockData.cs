/*
 * Keeps a list of still-locked section ids for each game type, saved under one HPrefs key.
 * updateLockState loads the stored list, adds an entry for each configured game not yet stored,
 * and saves it. IsLock and UnlockSection then read and edit that in-memory list, and UnlockSection
 * saves it again. updateLockState must run before IsLock or UnlockSection, because the list is
 * only assigned there.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvavik;
using UnityEngine;

public class GameLockData : BaseMonoSingleton<GameLockData>
{
    private List<GameLock> _gameLockList;

    /// <summary>
    /// 每次进入游戏更新一次.
    /// </summary>
    public void updateLockState()
    {
        bool hasEnterGame = false;
        _gameLockList = GetLockData();

        List<ResponseGameInfo> configGames = GameConfig.GetGames();

        foreach (ResponseGameInfo gameInfo in configGames)
        {
           
             hasEnterGame = GameData.Instance.mGameEnterLevelData.HasEnterGame(gameInfo.EGameType);
                

            GameLock gameInfoLock = new GameLock();

            gameInfoLock._gameType = gameInfo.GameType;
            foreach (var section in gameInfo.Sections)
            {
               
                    // Sections are locked only while the player has never entered this game; if
                    // the game was entered, the new entry gets an empty lock list.
                    if (section.NeedUnlock && !hasEnterGame)
                    {
                        if (!gameInfoLock.lockSections.Contains(section.Id))
                        {
                            gameInfoLock.lockSections.Add(section.Id);
                        }
                    }
                
            }
            // Stored entries are never refreshed. Only game types missing from the list get a new
            // entry, so a section unlocked earlier stays unlocked on later launches.
            if (_gameLockList.Find(s => s._gameType.Equals(gameInfo.GameType)) == null)
            {
                _gameLockList.Add(gameInfoLock);
            }
        }

        SetLockData();
    }

    public void SetLockData()
    {
        HPrefs.SetValue("KEY_GAME_LOCK_DATA", _gameLockList);
    }

    public List<GameLock> GetLockData()
    {
        // Returns an empty list when nothing is stored, so callers never receive null.
        List<GameLock> gameList = HPrefs.GetValue<List<GameLock>>("KEY_GAME_LOCK_DATA");
        if (gameList == null)
        {
            gameList = new List<GameLock>();
        }
        return gameList;
    }

    public bool IsLock(GameType gameType, int sectionId, bool unlockByLogic = false)
    {
        bool isLock = false;
        GameLock gameLockData = null;
        foreach (var lockData in _gameLockList)
        {
            if (lockData.GameType == gameType)
            {
                isLock |= (lockData.lockSections.Find(x => x == sectionId) > 0);
                gameLockData = lockData;
                break;
            }
        }
        if (isLock)
        {
            // The current game's sections are scanned in order, stopping at the first extend
            // section or the first section whose progress is below its count. Only if that first
            // unfinished section is the requested one is it unlocked, removed from the temporary
            // unlock data, reported to analytics and returned as not locked. Otherwise the result
            // stays locked. Example: progress 10/10 in section 1 and 3/10 in section 2 unlocks a
            // request for section 2, but not one for section 3.
            if (unlockByLogic)
            {
                bool flag = true;
                var sections = GameConfig.GetSections(LevelManager.gameType);
                foreach (ResponseSection section in sections)
                {
                    if (section.IsExtend())
                        break;
                    if (LevelManager.getProgress(section.Id) < section.Count)
                    {
                        if (section.Id == sectionId)
                        {
                            flag = false;
                            UnlockSection(gameType, sectionId);
                            GameData.GetTempSectionUnlockData().RemoveUnlockGame(sectionId + "");
                            int firebaseEventID = (int)enFirebase.RESULT;
                            Dictionary<string, object> eventValue = new Dictionary<string, object>();
                            eventValue.Add("from", LevelManager.gameType.ToString());
                            eventValue.Add("section", section.GetEnName());
                            eventValue.Add("method", "sectionclear");

                            PbAnalytics.LogAppEvent(firebaseEventID, eventValue);
                        }

                        break;
                    }

                }
                isLock = flag;
            }

        }


        return isLock;
    }

    public void UnlockSection(GameType gameType, int sectionId)
    {
        // Plays the unlock sound, removes the id from the first entry of the matching game type,
        // then saves the whole list.
        AudioManager.PlayOneShot(eAudioId.unlock_section);
        foreach (var lockData in _gameLockList)
        {
            if (lockData.GameType == gameType)
            {
                lockData.lockSections.Remove(sectionId);
                break;
            }
        }
        SetLockData();
    }
}

/// <summary>
/// Stores the game type as its enum name string; GameType parses it back, and Enum.Parse throws if
/// that name is not in the enum.
/// </summary>
public class GameLock
{
    public string _gameType;

    public List<int> lockSections;

    public GameLock()
    {
        lockSections = new List<int>();
    }

    public GameType GameType
    {
        get { return (GameType) System.Enum.Parse(typeof(GameType), _gameType); }
    }
}
