using System;
using Pelvavik;

/// <summary>
/// Opens the coin compensation view. No view reads the compensation or the claim callback, so
/// neither is kept.
/// </summary>
public class CompensationCoinContext : BaseContext
{
    public CompensationCoinContext(CompensationManager.Compensation compensation, Action<CompensationManager.Compensation> onClaimed) : base(UIType.CompensationCoinView)
    {
    }
}
