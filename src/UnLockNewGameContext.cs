/*
 * Carries the newly unlocked game's name and, on construction, sets LevelManager.gameType from it.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class UnLockNewGameContext : BaseContext
{
    public string GameName;
    public UnLockNewGameContext(string gameName) : base(UIType.UnLockNewGameView)
    {
        GameName = gameName;
        LevelManager.gameType = gameName.ToEnum<GameType>();
    }
}
