/*
 * Checks the start of the program: booting from the launcher into Home, the saved player data and
 * the no-coins notification. Each test boots on its own data path, deleted in Dispose. A second
 * boot on the same path reloads what the first saved. Host.Pause sends the app to the background
 * and brings it back, while the test reads what HLocalNotification has scheduled.
 */
using System.Collections.Generic;
using System.IO;
using Pelvavik;
using UnityEngine;
using Xunit;

/// <summary>The start of the program: the launcher scene to Home, the saved data, the notifications.</summary>
[Collection("Engine")]
public class LaunchTests : System.IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with a new player.
    /// </summary>
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    [Fact]
    public void BootOpensHomeListingTheSwitchedOnGamesWithTheirProgress()
    {
        HomeView home = Boot.ToHome(dataPath);

        foreach (GameType type in new[] { GameType.BLOCKS, GameType.TANGRAM, GameType.KAMI })
        {
            // The switched-on games each get an item, and each starts at 0 levels of its own
            // total.
            GameObject item = Boot.GameItem(home, type);
            Assert.NotNull(item);
            Assert.True(Host.RunUntil(() => item.activeSelf, 5));
            Assert.Equal("0/" + GameConfig.GetLevelsCount(type), item.transform.Find("contUnlock/cont/txtLevelProgress").GetComponent<UnityEngine.UI.Text>().text);
        }
        // FLOW is switched off, so Home builds no item for it.
        Assert.Null(Boot.GameItem(home, GameType.FLOW));
        Assert.False(LauncherView.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void NewPlayerGetsTheInitialCoinsAndASecondBootKeepsTheSavedData()
    {
        Boot.ToHome(dataPath);
        // A new player's coins equal the initialCoin value of the server config.
        Assert.Equal(ServerConfig.GetInstance().GetServerData().global.initialCoin, GameData.GetPlayerData().Coin);
        Boot.ClaimDailyGift();
        int coins = GameData.GetPlayerData().Coin;

        // Booting again on the same path must keep the coins the daily gift added.
        Boot.ToHome(dataPath);
        Assert.Equal(coins, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheNoCoinsNotificationOnlyWithoutCoinsAndReturningClearsIt()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        int noCoins = new NoCoinsNotification().GetId();
        Host.Pause(true);
        // With the gift's coins in hand, going to the background schedules no no-coins notice.
        Assert.DoesNotContain(HLocalNotification.Scheduled, n => n.Id == noCoins);
        Host.Pause(false);

        // Hints spend the coins: OneStroke's guide level skipped, then hint and reset (which gives the
        // hint back) in turn until one more is not paid.
        GameView hud = Boot.Play(home, GameType.ONESTROKE);
        Boot.Tap(hud, "btnSkip");
        // Each hint costs coins and reset gives the hint back. Up to 20 rounds therefore run until
        // the balance is below one hint's price.
        for (int i = 0; i < 20 && GameData.GetPlayerData().Coin >= GameData.GetHintCoin(); i++) { Boot.Tap(hud, "btnHint"); Boot.Tap(hud, "btnReset"); }
        Host.Pause(true);
        Assert.Contains(HLocalNotification.Scheduled, n => n.Id == noCoins);

        Host.Pause(false);
        // Returning to the foreground removes the scheduled notice again.
        Assert.DoesNotContain(HLocalNotification.Scheduled, n => n.Id == noCoins);
    }
}
