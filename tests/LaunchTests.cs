using System.Collections.Generic;
using System.IO;
using Pelvavik;
using UnityEngine;
using Xunit;

/// <summary>The start of the program: the launcher scene to Home, the saved data, the notifications.</summary>
[Collection("Engine")]
public class LaunchTests : System.IDisposable
{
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
            GameObject item = Boot.GameItem(home, type);
            Assert.NotNull(item);
            Assert.True(Host.RunUntil(() => item.activeSelf, 5));
            Assert.Equal("0/" + GameConfig.GetLevelsCount(type), item.transform.Find("contUnlock/cont/txtLevelProgress").GetComponent<UnityEngine.UI.Text>().text);
        }
        Assert.Null(Boot.GameItem(home, GameType.FLOW));
        Assert.False(LauncherView.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void NewPlayerGetsTheInitialCoinsAndASecondBootKeepsTheSavedData()
    {
        Boot.ToHome(dataPath);
        Assert.Equal(ServerConfig.GetInstance().GetServerData().global.initialCoin, GameData.GetPlayerData().Coin);
        GameData.GetPlayerData().AddCoin(5, enCoinChangeType.shop, false);
        int coins = GameData.GetPlayerData().Coin;

        Boot.ToHome(dataPath);
        Assert.Equal(coins, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheNoCoinsNotificationAndReturningClearsIt()
    {
        Boot.ToHome(dataPath);
        while (GameData.DoCoinHint()) { } // hints spend the coins until one more is not paid
        int noCoins = new NoCoinsNotification().GetId();

        Host.Pause(true);
        Assert.Contains(HLocalNotification.Scheduled, n => n.Id == noCoins);

        Host.Pause(false);
        Assert.DoesNotContain(HLocalNotification.Scheduled, n => n.Id == noCoins);
    }
}
