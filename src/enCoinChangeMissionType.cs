/// <summary>
/// Which mission paid the coins.
/// </summary>
public enum enCoinChangeMissionType
{
    m_daily_timesum,
    m_daily_levelpass,
    m_levelsum,
    m_lvup,
    m_unlock,
}
