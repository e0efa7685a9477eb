using System;

/// <summary>
/// Fires when a mission reward is ready to claim.
/// </summary>
public class MissionHasCollectNotification : BaseNotificationCondition
{
    public MissionHasCollectNotification() : base(7, new TimeSpan(19, 0, 0), "A mission reward is ready to collect!")
    {
    }

    public override bool CheckCondition()
    {
        return TaskManager.GetInstance().hasNewReward();
    }
}
