/// <summary>
/// Where a rewarded video was asked for; its name is the placement sent to the ads service.
/// </summary>
public enum VideoClickFrom
{
    gamepage,
    shop,
    levelup_double,
    preview,
    promotion_shopclose,
    sevenday_reward,
    slotmachine_pop,
    trial_section,
}
