using Pelvavik;

/// <summary>
/// Opens the discount offer view and carries no data.
/// </summary>
public class DiscountContext : BaseContext
{
    public DiscountContext() : base(UIType.DiscountView)
    {
    }
}
