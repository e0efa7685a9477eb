/// <summary>
/// The page a purchase is made on.
/// </summary>
public enum IAPPage
{
    Homepage,
    Promotion,
    Shop,
}
