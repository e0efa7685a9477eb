/// <summary>
/// Why experience was added.
/// </summary>
public enum enXpChangeType
{
    level_complete,
    chest,
    daily,
}
