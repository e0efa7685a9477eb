using System;
using Pelvavik;

/// <summary>
/// Opens the compensation view for one compensation; onClaimed is called with it once claimed.
/// </summary>
public class CompensationNoAdsContext : BaseContext
{
    public CompensationManager.Compensation compensation;
    public Action<CompensationManager.Compensation> onClaimed;

    public CompensationNoAdsContext(CompensationManager.Compensation compensation, Action<CompensationManager.Compensation> onClaimed) : base(UIType.CompensationNoAdsView)
    {
        this.compensation = compensation;
        this.onClaimed = onClaimed;
    }
}
