/*
 * A ScriptableObject asset that holds a per-game list of settings, looked up by GameType. IsValid
 * is true if any entry for the type has isOn set. The icon getters use only the first entry with a
 * matching type, and return null when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Tools/GlobalGameConfig")]
public class GlobalGameConfig:ScriptableObject
{
    [SerializeField]
    private List<GameTypeConfig> gameTypeConfigs;

    public bool IsValid(GameType gameType)
    {
        foreach (var config in gameTypeConfigs)
        {
            // If the list has duplicate entries, a later entry that is switched on still counts,
            // even when an earlier entry for the same type is off.
            if (config.gameType == gameType && config.isOn)
            {
                return true;
            }
        }
        return false;
    }

    private GameTypeConfig getGameTypeConfig(GameType gameType)
    {
        foreach (var config in gameTypeConfigs)
        {
            if (config.gameType == gameType)
            {
                return config;
            }
        }
        return null;
    }

    public Sprite GetGameIcon(GameType gameType)
    {
        var config = getGameTypeConfig(gameType);
        if (config!=null)
        {
            return config.icon;
        }
        return null;
    }

    public Sprite GetGameKtIcon(GameType gameType)
    {
        var config = getGameTypeConfig(gameType);
        if (config != null)
        {
            return config.ktIcon;
        }
        return null;
    }
}
