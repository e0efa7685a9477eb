/// <summary>
/// Daily mission: rewarded videos watched today.
/// </summary>
public class TaskDataDailyVideo : TaskData
{
    private const string NAME = "DailyVideo";

    public static int getProgress()
    {
        return GetDailyValue(NAME);
    }

    public static int getStatus()
    {
        return GetDailyStatus(NAME, getProgress(), MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.dailyVideo.Target);
    }

    public static void claim()
    {
        ClaimDaily(NAME);
    }

    /// <summary>
    /// Counts one video watched to the end.
    /// </summary>
    public static void update()
    {
        SetDailyValue(NAME, getProgress() + 1);
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.TASK_GAME_VIDEO_UPDATE);
        RewardChanged();
    }
}
