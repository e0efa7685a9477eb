/// <summary>
/// Missions for unlocking a game for good: claimable once the game is unlocked, paid once per game.
/// </summary>
public class TaskDataUnlock : TaskData
{
    private const string NAME = "Unlock";

    public static int getStatus(GameType gameType)
    {
        if (HPrefs.GetValue<int>(KEY + NAME + gameType) != 0)
        {
            return 2;
        }
        return GameData.GetGameUnLockData().IsUnlock(gameType.ToString()) ? 1 : 0;
    }

    public static void claim(GameType gameType)
    {
        HPrefs.SetValue(KEY + NAME + gameType, 1);
        RewardChanged();
    }
}
