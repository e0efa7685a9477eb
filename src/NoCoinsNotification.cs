using System;

/// <summary>
/// Fires when the player's coins do not pay for a hint.
/// </summary>
public class NoCoinsNotification : BaseNotificationCondition
{
    public NoCoinsNotification() : base(5, new TimeSpan(19, 0, 0), "Out of coins? Complete missions to earn more!")
    {
    }

    public override bool CheckCondition()
    {
        return GameData.GetPlayerData().Coin < GameData.GetHintCoin();
    }
}
