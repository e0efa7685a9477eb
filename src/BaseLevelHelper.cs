using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level manager of a game whose section file is the JSON the level tools write, {"list":[level,
/// ...]}. playGame reloads the level in the open game scene, or loads the scene when it is not open
/// (its controller then reads GetLevelData on start).
/// </summary>
public abstract class BaseLevelHelper<T> : ILevelManager
{
    public BaseLevelHelper(GameType gameType)
    {
    }

    public abstract string GetSceneName();

    /// <summary>
    /// Reloads the current level in the running game; false when no game is running.
    /// </summary>
    public abstract bool RefreshLevelData();

    /// <summary>
    /// The current level of the current section.
    /// </summary>
    public static T GetLevelData()
    {
        var levels = Pelvavik.GameConfig.GetSectionObject<LevelList>(LevelManager.gameType, LevelManager.currentSection,
            (string sectionStr) => JsonUtility.FromJson<LevelList>(sectionStr));
        return levels.list[LevelManager.currentLevel];
    }

    public void playGame(int section, int level)
    {
        if (SceneManager.GetActiveScene().name == GetSceneName() && RefreshLevelData())
        {
            return;
        }
        PelvavikSceneManager.LoadSceneAsync(GetSceneName(), true);
    }

    [System.Serializable]
    public class LevelList
    {
        public List<T> list;
    }
}
