/*
 * Level helper for the number-link game type. It names the game scene, forwards refresh requests
 * to the running NumberLinkGameController and handles the tutorial levels. Guide level data comes
 * from a JSON text asset in Resources, loaded once and cached in a static list that is indexed by
 * the current level number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NumberLinkLevelManager : BaseLevelHelper<NumberLink.NumberLinkLevel>
{
    private static List<NumberLink.NumberLinkLevel> guideLevelList;

    public NumberLinkLevelManager(GameType gameType) : base(gameType)
    {

    }

    public override string GetSceneName()
    {
        return "NumberLinkGame";
    }

    public override bool RefreshLevelData()
    {
        return NumberLink.NumberLinkGameController.RefreshLevelData();
    }

    public static NumberLink.NumberLinkLevel GetGuideLevelData()
    {
        InitGuideLevel();
        // The current level number is used directly as the list position, so level 1 reads the
        // second entry.
        return guideLevelList[NumberLinkLevelManager.GetGuideLevelIndex()];
    }

    static void InitGuideLevel()
    {
        // The list is loaded on the first call only and then reused for the rest of the run.
        if (guideLevelList == null)
        {
            string filePath = "NumberLink_guide_level";
            TextAsset textAsset = Resources.Load<TextAsset>(filePath);
            string configJson = textAsset.text;
            NumberLink.NumberLinkLevelList levelList = JsonUtility.FromJson<NumberLink.NumberLinkLevelList>(configJson);
            guideLevelList = levelList.list;
        }
    }

    public static bool IsGuideLevel()
    {
        if (LevelManager.gameType == GameType.NUMBERLINK)
        {
            int level = LevelManager.currentLevel;
            // Guide levels are levels 0 and 1 of the first section, and only for the NUMBERLINK
            // game type.
            if (LevelManager.IsFirstSection() && (level == 0 || level == 1))
            {
                return true;
            }
        }

        return false;
    }

    public static int GetGuideLevelIndex()
    {
        return LevelManager.currentLevel;
    }


    public static bool IsForceGuideLevel()
    {
        int level = LevelManager.currentLevel;
        // Level 0 is never forced, so among the guide levels only level 1 qualifies, and only
        // until SetForceGuideLevelDone has recorded it.
        return level != 0 && IsGuideLevel() && !GameData.IsNumberGuideLevelDone(level);
    }

    public static void SetForceGuideLevelDone()
    {
        // Nothing is recorded outside guide levels, so this can be called after any completed
        // level.
        if (IsGuideLevel())
        {
            int level = LevelManager.currentLevel;
            GameData.SetNumberGuideLevelDone(level);
        }
    }
}
