/// <summary>
/// What the launcher found about this client: a test build, and whether this run follows an
/// upgrade from another app version.
/// </summary>
public static class ClientVersion
{
    public static bool IsTestClient { get; set; }

    public static bool isUpgrade;
    public static string fromVersion;
    public static string toVersion;

    public static void SetUpgrade(bool upgrade, string from, string to)
    {
        isUpgrade = upgrade;
        fromVersion = from;
        toVersion = to;
    }
}
