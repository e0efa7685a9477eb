/// <summary>
/// Tiered mission on the levels completed in all games.
/// </summary>
public class TaskDataLevelComplete : TaskData
{
    private const string STAR_KEY = "KEY_TASK_LEVELCOMPLETE_STAR";

    private static puzzleCompleted Config
    {
        get { return MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.puzzleCompleted; }
    }

    public static int getProgress()
    {
        return GameData.GelAllCompletedLevels();
    }

    public static int getStatus()
    {
        return GetTierStatus(STAR_KEY, Config.levelRewards, getProgress());
    }

    public static int getCurrentStar()
    {
        return HPrefs.GetValue<int>(STAR_KEY);
    }

    public static int getCurrentTarget()
    {
        return GetTierTarget(STAR_KEY, Config.levelRewards);
    }

    public static void claim()
    {
        ClaimTier(STAR_KEY);
    }

    /// <summary>
    /// Called on each new level completed; the count itself comes from GameData.
    /// </summary>
    public static void update()
    {
        RewardChanged();
    }
}
