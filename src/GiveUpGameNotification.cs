using System;

/// <summary>
/// Fires when the last game played has a level to go on with (its last level played is kept until
/// a section's last level is completed).
/// </summary>
public class GiveUpGameNotification : BaseNotificationCondition
{
    public GiveUpGameNotification() : base(6, new TimeSpan(20, 0, 0), "Your puzzle is waiting. Come back and go on where you left off!")
    {
    }

    public override bool CheckCondition()
    {
        var gameType = GameData.GetLastRealPlayGame();
        return gameType != GameType.UNKNOW && GameData.GetLastPlayLevel(gameType) >= 0;
    }
}
