using System;

/// <summary>
/// Settings fetched at launch as JSON (GameLauncher.updateRemoteConfig). Until a fetch succeeds,
/// Instance holds the defaults below.
/// </summary>
[Serializable]
public class RemoteConfig
{
    public static RemoteConfig Instance = new RemoteConfig();

    /// <summary>Interstitials start once this many levels are completed (counting the current one).</summary>
    public int interstitial_level_show = 3;
    /// <summary>Levels completed in this session before an interstitial.</summary>
    public int interstitial_level_interval = 3;
    /// <summary>Seconds since the last interstitial before another one.</summary>
    public int interstitial_time_interval = 60;
}
