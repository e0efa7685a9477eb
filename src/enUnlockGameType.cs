/// <summary>
/// How a game or section was unlocked: by reaching a player level, by paying coins, or for a trial.
/// </summary>
public enum enUnlockGameType
{
    levelup,
    buy,
    trial,
}
