/// <summary>
/// Where the shop was opened from.
/// </summary>
public enum IAPFrom
{
    gamepage,
    homepage,
    other,
}
