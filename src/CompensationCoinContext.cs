using System;
using Pelvavik;

/// <summary>
/// Opens the compensation view for one compensation; onClaimed is called with it once claimed.
/// </summary>
public class CompensationCoinContext : BaseContext
{
    public CompensationManager.Compensation compensation;
    public Action<CompensationManager.Compensation> onClaimed;

    public CompensationCoinContext(CompensationManager.Compensation compensation, Action<CompensationManager.Compensation> onClaimed) : base(UIType.CompensationCoinView)
    {
        this.compensation = compensation;
        this.onClaimed = onClaimed;
    }
}
