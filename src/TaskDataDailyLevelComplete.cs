/// <summary>
/// Daily mission: new levels completed today.
/// </summary>
public class TaskDataDailyLevelComplete : TaskData
{
    private const string NAME = "DailyLevelComplete";

    public static int getProgress()
    {
        return GetDailyValue(NAME);
    }

    public static int getStatus()
    {
        return GetDailyStatus(NAME, getProgress(), MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyPuzzleCompleted.Target);
    }

    public static void claim()
    {
        ClaimDaily(NAME);
    }

    /// <summary>
    /// Counts one new level completed.
    /// </summary>
    public static void update()
    {
        SetDailyValue(NAME, getProgress() + 1);
        RewardChanged();
    }
}
