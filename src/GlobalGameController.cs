/*
 * A singleton that forwards game-type checks and icon lookups to a GlobalGameConfig. Initialize
 * must run before any call, or the held config is null.
 */
using UnityEngine;
using Algorithms;

public class GlobalGameController:Pelvavik.Singleton<GlobalGameController>
{
    private GlobalGameConfig mGlobalGameConfig;
    public void Initialize(GlobalGameConfig globalGameConfig)
    {
        mGlobalGameConfig = globalGameConfig;
    }
    public static bool IsValid(GameType gameType)
    {
        // This static shortcut reads the config through the singleton Instance, so it fails in the
        // same way before Initialize.
        return Pelvavik.Singleton<GlobalGameController>.Instance.mGlobalGameConfig.IsValid(gameType);
    }

    public Sprite GetGameIcon(GameType gameType)
    {
        return mGlobalGameConfig.GetGameIcon(gameType);
    }

    public Sprite GetGameKtIcon(GameType gameType)
    {
        return mGlobalGameConfig.GetGameKtIcon(gameType);
    }
}
