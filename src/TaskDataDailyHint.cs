/// <summary>
/// Daily mission: hints used today.
/// </summary>
public class TaskDataDailyHint : TaskData
{
    private const string NAME = "DailyHint";

    public static int getProgress()
    {
        return GetDailyValue(NAME);
    }

    public static int getStatus()
    {
        return GetDailyStatus(NAME, getProgress(), MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyHint.Target);
    }

    public static void claim()
    {
        ClaimDaily(NAME);
    }

    /// <summary>
    /// Counts one hint used.
    /// </summary>
    public static void update()
    {
        SetDailyValue(NAME, getProgress() + 1);
        RewardChanged();
    }
}
