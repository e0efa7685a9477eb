using System.Collections.Generic;

/// <summary>
/// What waits to be shown later: games unlocked while the player was busy (shown one by one on
/// Home) and the experience gains of the level just played.
/// </summary>
public static class UIQueueTempData
{
    private static List<string> waitUnlockGames = new List<string>();

    public static Queue<PlayerExpValueChangee> PlayerExpQueue = new Queue<PlayerExpValueChangee>();

    public static void AddUnlockGame(string game)
    {
        if (!waitUnlockGames.Contains(game))
        {
            waitUnlockGames.Add(game);
        }
    }

    public static bool HasWaitShowUnlockGame()
    {
        return waitUnlockGames.Count > 0;
    }

    /// <summary>
    /// Takes the oldest waiting game off the queue.
    /// </summary>
    public static string GetWaitUnlockGame()
    {
        var game = waitUnlockGames[0];
        waitUnlockGames.RemoveAt(0);
        return game;
    }

    /// <summary>
    /// Takes this game off the queue, if it waits there, and gives its name.
    /// </summary>
    public static string GetWaitUnlockGameByGameType(GameType gameType)
    {
        waitUnlockGames.Remove(gameType.ToString());
        return gameType.ToString();
    }
}
