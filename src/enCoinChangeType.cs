/// <summary>
/// Why the coin balance changed; sent with Data_PlayerCoin_Changed so views pick their animation.
/// </summary>
public enum enCoinChangeType
{
    levelup,
    levelup_double,
    hint,
    hint_halfoff,
    mission,
    shop,
    chest,
    daily,
    unlock,
    unlock_section,
    video,
}
