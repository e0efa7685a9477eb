/*
 * Checks the launch-time network jobs against a local game server. The constructor starts the
 * server and puts its host in UNITY_NET_HOST, and each test then boots to Home on its own data
 * path. The tests compare the loaded remote config and its cache file with the server's JSON, read
 * back a posted error report, and check that with the variable cleared the defaults stay and no
 * cache is written. Dispose clears the variable and deletes the data path.
 */
using System;
using System.IO;
using Xunit;

/// <summary>The jobs that talk to the game's server: the remote config at launch and error reports.</summary>
[Collection("Engine")]
public class ServerTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public ServerTests()
    {
        // Set before any test boots, so the launch in Boot.ToHome already finds the server.
        Environment.SetEnvironmentVariable("UNITY_NET_HOST", GameServer.Start());
    }

    public void Dispose()
    {
        // The variable is process-wide, so clearing it keeps the next test in the collection from
        // reaching this server.
        Environment.SetEnvironmentVariable("UNITY_NET_HOST", null);
        Directory.Delete(dataPath, true);
    }

    [Fact]
    public void LaunchTakesTheRemoteConfigFromTheServerAndCachesIt()
    {
        Boot.ToHome(dataPath);

        Assert.Equal(5, RemoteConfig.Instance.interstitial_level_show);
        Assert.Equal(4, RemoteConfig.Instance.interstitial_level_interval);
        Assert.Equal(GameServer.RemoteConfigJson, File.ReadAllText(PathHelper.CACHE_REMOTE_CONFIG_FILE));
    }

    [Fact]
    public void AnErrorReportArrivesWithItsFields()
    {
        Boot.ToHome(dataPath);
        // Reports can already hold entries from this launch or earlier tests, so the new report is
        // the one at index before.
        int before = GameServer.Reports.Count;

        ReportError.Report("test failure");

        // The report arrives asynchronously, so the engine is stepped until a new entry shows up
        // or the limit of 5 runs out.
        Assert.True(UnityEngine.Host.RunUntil(() => GameServer.Reports.Count > before, 5));
        var report = GameServer.Reports[before];
        Assert.Equal(UnityEngine.Application.version, report["v"]);
        Assert.Equal("1", report["p"]);
        Assert.False(string.IsNullOrEmpty(report["did"]));
        // EndsWith, because the "e" field may carry text before the message.
        Assert.EndsWith("info:test failure", report["e"]);
    }

    [Fact]
    public void WithNoServerLaunchKeepsTheDefaultsAndReachesHome()
    {
        // Overrides the constructor's host for this test only; Dispose clears it again.
        Environment.SetEnvironmentVariable("UNITY_NET_HOST", null);

        Boot.ToHome(dataPath);

        Assert.Equal(new RemoteConfig().interstitial_level_show, RemoteConfig.Instance.interstitial_level_show);
        Assert.False(File.Exists(PathHelper.CACHE_REMOTE_CONFIG_FILE));
    }
}
