using System;
using Pelvavik;

/// <summary>
/// Fires when the section last played in the last game played has 1 to 3 levels left to complete.
/// </summary>
public class SectionWillPassNotification : BaseNotificationCondition
{
    public SectionWillPassNotification() : base(4, new TimeSpan(12, 0, 0), "Only a few puzzles left to complete your section!")
    {
    }

    public override bool CheckCondition()
    {
        var gameType = GameData.GetLastRealPlayGame();
        if (gameType == GameType.UNKNOW)
            return false;
        int sectionId = GameData.GetLastPlaySection(gameType);
        int left = GameConfig.GetLevelsCount(gameType, sectionId) - GameData.GetCompletedSectionCount(gameType, sectionId);
        return left > 0 && left <= 3;
    }
}
