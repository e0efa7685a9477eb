using System;
using Pelvavik;

/// <summary>
/// Opens the no-ads compensation view. No view reads the compensation or the claim callback, so
/// neither is kept.
/// </summary>
public class CompensationNoAdsContext : BaseContext
{
    public CompensationNoAdsContext(CompensationManager.Compensation compensation, Action<CompensationManager.Compensation> onClaimed) : base(UIType.CompensationNoAdsView)
    {
    }
}
