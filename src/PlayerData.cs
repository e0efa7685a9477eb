using System;
using Newtonsoft.Json;

/// <summary>
/// The player's coins, level, and experience gathered towards the next level. Experience that
/// reaches the server table's amount for the next level raises the level, carries the rest over
/// and calls OnLevelUp, up to the highest level. Every change raises OnValueChanged (GameData saves
/// on it) and tells the views through UI events.
/// </summary>
public class PlayerData
{
    [JsonProperty("coin")]
    public int Coin { get; private set; }

    [JsonProperty("exp")]
    public int Exp { get; private set; }

    [JsonProperty("level")]
    public int Level { get; private set; }

    private int mMaxLevel;

    /// <summary>
    /// Called with the level before and after each single level gained.
    /// </summary>
    [JsonIgnore]
    public Action<int, int> OnLevelUp;

    public event Action<PlayerData> OnValueChanged;

    public void SetDefaultValue(int level, int exp, int coin)
    {
        Level = level;
        Exp = exp;
        Coin = coin;
        ValueChanged();
    }

    public void SetMaxLevel(int maxLevel)
    {
        mMaxLevel = maxLevel;
    }

    public int GetMaxLevel()
    {
        return mMaxLevel;
    }

    /// <summary>
    /// Adds coins (a negative amount pays). With needEvent, Data_PlayerCoin_Changed carries the old
    /// and new balance and the reason, after delay seconds when delay is above 0.
    /// </summary>
    public void AddCoin(int coin, enCoinChangeType changeType, bool needEvent, float delay = 0f)
    {
        int oldCoin = Coin;
        Coin += coin;
        ValueChanged();
        if (!needEvent)
        {
            return;
        }
        var eventParams = new stUIEventParams() { int_param1 = oldCoin, int_param2 = Coin, enCoinChangeType = changeType };
        if (delay > 0)
        {
            Timer.Register(delay, () => HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_PlayerCoin_Changed, eventParams));
        }
        else
        {
            HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_PlayerCoin_Changed, eventParams);
        }
    }

    public void AddCoinFromMission(int coin, enCoinChangeType changeType, enCoinChangeMissionType missionType, bool needEvent, float delay)
    {
        LogUtil.Log("mission reward:" + missionType + " " + coin);
        AddCoin(coin, changeType, needEvent, delay);
    }

    /// <summary>
    /// Data_PlayerExp_ChangeLog carries the experience before and before-plus-added, the level and
    /// the coins before any level-up payment, so the settlement screen can replay the bar.
    /// </summary>
    public void AddExp(int exp, enXpChangeType changeType)
    {
        int oldExp = Exp;
        int oldLevel = Level;
        int oldCoin = Coin;
        var table = MonoSingleton<ServerConfig>.GetInstance().ServerData.userLevel;
        Exp += exp;
        while (Level < mMaxLevel && Exp >= table.GetLevelExp(Level + 1))
        {
            Exp -= table.GetLevelExp(Level + 1);
            Level++;
            if (OnLevelUp != null)
            {
                OnLevelUp(Level - 1, Level);
            }
        }
        ValueChanged();
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_PlayerExp_ChangeLog,
            new stUIEventParams() { long_param1 = oldExp, long_param2 = oldExp + exp, int_param1 = oldLevel, int_param2 = oldCoin });
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_PlayerExp_Changed,
            new stUIEventParams() { int_param1 = oldExp, int_param2 = Exp });
        if (Level != oldLevel)
        {
            HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_PlayerLevel_Changed,
                new stUIEventParams() { int_param1 = oldLevel, int_param2 = Level });
        }
    }

    private void ValueChanged()
    {
        if (OnValueChanged != null)
        {
            OnValueChanged(this);
        }
    }
}
