/// <summary>
/// Runs the missions over time: counts the seconds played in game scenes, starts the daily missions
/// again when the day changes (redrawing the open rows), and tells whether any reward waits.
/// </summary>
public class TaskManager
{
    private static TaskManager instance;

    private int day;

    public static TaskManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TaskManager();
        }
        return instance;
    }

    /// <summary>
    /// Checks every minute whether a new day began.
    /// </summary>
    public void startDailyTimer()
    {
        day = System.DateTime.Now.DayOfYear;
        Timer.Register(60, () =>
        {
            if (System.DateTime.Now.DayOfYear != day)
            {
                day = System.DateTime.Now.DayOfYear;
                HUIEventManager.Instance.DispatchUIEvent(enUIEventID.TASK_GAME_TIME_UPDATE);
                HUIEventManager.Instance.DispatchUIEvent(enUIEventID.TASK_GAME_VIDEO_UPDATE);
                HUIEventManager.Instance.DispatchUIEvent(enUIEventID.TASK_NEW_REWARD);
            }
        }, null, true, true);
    }

    /// <summary>
    /// Adds each second spent in a game scene to today's play time.
    /// </summary>
    public void starGameTimeCounter()
    {
        Timer.Register(1, () =>
        {
            if (PelvavikSceneManager.IsGame())
            {
                TaskDataDailyGameTime.update();
            }
        }, null, true);
    }

    public bool hasNewReward()
    {
        if (TaskDataDailyGameTime.getStatus() == 1 || TaskDataDailyHint.getStatus() == 1 ||
            TaskDataDailyVideo.getStatus() == 1 || TaskDataDailyLevelComplete.getStatus() == 1 ||
            TaskDataLevelComplete.getStatus() == 1 || TaskDataLevelUp.getStatus() == 1)
        {
            return true;
        }
        foreach (var game in MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.unlock.unlockGameCoin.Keys)
        {
            if (TaskDataUnlock.getStatus(game.ToGameType()) == 1)
            {
                return true;
            }
        }
        return false;
    }
}
