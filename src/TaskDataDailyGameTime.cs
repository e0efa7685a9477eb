/// <summary>
/// Daily mission: minutes spent in games today. TaskManager's counter adds the seconds.
/// </summary>
public class TaskDataDailyGameTime : TaskData
{
    private const string NAME = "DailyGameTime";

    /// <summary>
    /// Whole minutes played today.
    /// </summary>
    public static int getProgress()
    {
        return GetDailyValue(NAME) / 60;
    }

    public static int getStatus()
    {
        return GetDailyStatus(NAME, getProgress(), MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyGameTime.Target);
    }

    public static void claim()
    {
        ClaimDaily(NAME);
    }

    /// <summary>
    /// Counts one second played; each new minute redraws the row, and reaching the target shows the
    /// reward.
    /// </summary>
    public static void update()
    {
        int minutes = getProgress();
        int status = getStatus();
        SetDailyValue(NAME, GetDailyValue(NAME) + 1);
        if (getProgress() != minutes)
        {
            HUIEventManager.Instance.DispatchUIEvent(enUIEventID.TASK_GAME_TIME_UPDATE);
        }
        if (getStatus() != status)
        {
            RewardChanged();
        }
    }
}
