using System;

/// <summary>
/// Fires when the player has at least 80% of the exp needed for the next level.
/// </summary>
public class LevelUpNotification : BaseNotificationCondition
{
    public LevelUpNotification() : base(3, new TimeSpan(12, 0, 0), "You are close to the next level. Solve a puzzle to level up!")
    {
    }

    public override bool CheckCondition()
    {
        var player = GameData.GetPlayerData();
        int next = player.Level + 1;
        if (next >= player.GetMaxLevel())
            return false;
        int needExp = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(next);
        return player.Exp * 5 >= needExp * 4;
    }
}
