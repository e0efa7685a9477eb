/// <summary>
/// Tiered mission on the player level.
/// </summary>
public class TaskDataLevelUp : TaskData
{
    /// <summary>
    /// Number of tiers already claimed; GetTierTarget uses it as the index into the sorted targets.
    /// </summary>
    private const string STAR_KEY = "KEY_TASK_LEVELUP_STAR";

    private static playerLevel Config
    {
        get { return MonoSingleton<ServerConfig>.GetInstance().ServerData.mission.playerLevel; }
    }

    public static int getProgress()
    {
        return GameData.GetPlayerData().Level;
    }

    public static int getStatus()
    {
        // Example: targets 5 and 10, one star claimed, player level 12: the target is 10, so the
        // status is 1 (reward to claim).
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
}
