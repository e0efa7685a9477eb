using System;

/// <summary>
/// A daily reminder. It always applies: opening the game clears every notification, so it fires
/// only on days the player stays away.
/// </summary>
public class NotActiveTodayCondition : BaseNotificationCondition
{
    public NotActiveTodayCondition() : base(8, new TimeSpan(20, 0, 0), "Your daily puzzles are waiting!", true)
    {
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
