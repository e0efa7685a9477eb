using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Boot;

/// <summary>Playing a level from the hub: the game HUD, pause, completion, the result screen and where
/// it leads. Kami stands for every game: its level manager loads its scene and the test reports the
/// solved board with LevelManager.levelComplete(), as each game does.</summary>
[Collection("Engine")]
public class LevelFlowTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        RemoteConfig.Instance = new RemoteConfig();
        Directory.Delete(dataPath, true);
    }

    static T Shown<T>() where T : Component
    {
        T view = UnityEngine.Object.FindObjectOfType<T>();
        return view != null && view.gameObject.activeInHierarchy ? view : null;
    }

    static List<BaseContext> Stack()
    {
        return (List<BaseContext>)typeof(ContextManager).GetField("mContexts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ContextManager.Instance);
    }

    /// <summary>Boots to Home with the first done levels of Kami's first section completed and plays
    /// one level as the section list does; returns the HUD once it takes taps.</summary>
    GameView Play(int level, int done)
    {
        Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        GameData.Instance.mGameUnlockData.DoUnlockGame("KAMI", enUnlockGameType.buy);
        for (int i = 0; i < done; i++) GameData.SetLevelCompleted(GameType.KAMI, 1, i);
        LevelManager.playGame(GameType.KAMI, 1, level);
        return WaitForHud("Novice", level);
    }

    static GameView WaitForHud(string section, int level)
    {
        Assert.True(Host.RunUntil(() => Shown<GameView>() != null && SceneManager.GetActiveScene().name == "KamiGame" && LevelManager.currentLevel == level, 10), "no game HUD");
        Host.Run(0.5f);
        GameView hud = Shown<GameView>();
        Assert.Equal(section + " - " + (level + 1), Part(hud, "txtLevel").GetComponent<Text>().text);
        return hud;
    }

    static LevelSettleMentView Complete()
    {
        LevelManager.levelComplete();
        Assert.True(Host.RunUntil(() => Shown<LevelSettleMentView>() != null, 5), "no result screen");
        Host.Run(3);
        return Shown<LevelSettleMentView>();
    }

    [Fact]
    public void CompletingALevelSavesProgressPaysExperienceAndOpensTheResultScreen()
    {
        Play(0, 0);
        LevelSettleMentView result = Complete();

        Assert.Equal(1, GameData.GetCompletedSectionCount(GameType.KAMI, 1));
        Assert.Equal(10, GameData.GetPlayerData().Exp);
        Assert.Null(Shown<GameView>());
        Assert.True(Part(result, "nextBtn").activeSelf);
    }

    [Fact]
    public void NextPlaysTheFollowingLevelWithOneGameScreen()
    {
        Play(0, 0);
        Tap(Complete(), "nextBtn");

        WaitForHud("Novice", 1);
        Assert.Equal(1, GameData.GetLastPlayLevel(GameType.KAMI));
        Assert.Single(Stack().FindAll(c => c is GameContext));
    }

    [Fact]
    public void ANewlyFinishedSectionLeadsHomeToTheSectionList()
    {
        Play(2, 2);
        Tap(Complete(), "nextBtn");

        Assert.True(Host.RunUntil(() => Shown<SectionSelectView>() != null, 5), "no section list");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal(3, GameData.GetCompletedSectionCount(GameType.KAMI, 1));
        Assert.Empty(Stack().FindAll(c => c is GameContext));
    }

    [Fact]
    public void AReplayedLastLevelLeadsOnToTheNextSection()
    {
        Play(2, 3);
        Tap(Complete(), "nextBtn");

        WaitForHud("Regular", 0);
        Assert.Equal(2, LevelManager.currentSection);
    }

    [Fact]
    public void TheGuideLevelShowsSkipInsteadOfTheActionButtons()
    {
        GameView hud = Play(0, 0);
        bool skipped = false;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, e => skipped = true);
        Assert.False(Part(hud, "buttons").activeSelf);

        Tap(hud, "btnSkip");

        Assert.True(skipped);
        Assert.True(Part(hud, "buttons").activeSelf);
        Assert.False(Part(hud, "btnSkip").activeSelf);
    }

    [Fact]
    public void HintWithTooFewCoinsOpensTheShop()
    {
        GameView hud = Play(1, 1);
        PlayerData player = GameData.GetPlayerData();
        player.AddCoin(GameData.GetHintCoin() - 1 - player.Coin, enCoinChangeType.shop, false);
        bool hinted = false;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, e => hinted = true);

        Tap(hud, "btnHint");
        Host.Run(1);

        Assert.NotNull(Shown<ShopView>());
        Assert.False(hinted);
        Assert.Equal(GameData.GetHintCoin() - 1, player.Coin);
    }

    [Fact]
    public void HintPaysItsPriceAndAsksTheGameForAHint()
    {
        GameView hud = Play(1, 1);
        int coins = GameData.GetPlayerData().Coin;
        bool hinted = false;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, e => hinted = true);

        Tap(hud, "btnHint");
        Host.Run(1);

        Assert.True(hinted);
        Assert.Equal(coins - GameData.GetHintCoin(), GameData.GetPlayerData().Coin);
        Assert.Equal((coins - GameData.GetHintCoin()).ToString(), Part(hud, "txtGold").GetComponent<Text>().text);
    }

    [Fact]
    public void DuringTheHalfOffTheHudShowsTheHalvedPriceAndItsCountdown()
    {
        Boot.ToHome(dataPath);
        GameData.AddHalfOverTime(600);
        GameData.Instance.mGameUnlockData.DoUnlockGame("KAMI", enUnlockGameType.buy);
        LevelManager.playGame(GameType.KAMI, 1, 0);
        GameView hud = WaitForHud("Novice", 0);

        int price = Mathf.RoundToInt(ServerConfig.GetInstance().ServerData.global.hintCost * 0.5f);
        Assert.Equal(price.ToString(), Part(hud, "txtHintCoint").GetComponent<Text>().text);
        Assert.True(Part(hud, "contHalfTip").activeSelf);
        Assert.StartsWith("00:09:5", Part(hud, "txtHalfCountDown").GetComponent<Text>().text);
    }

    [Fact]
    public void ResetAndUndoAskTheGameAndShopOpensTheShop()
    {
        GameView hud = Play(1, 1);
        var asked = new List<enUIEventID>();
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, e => asked.Add(e.m_eventID));
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Undo, e => asked.Add(e.m_eventID));

        Tap(hud, "btnReset");
        Tap(hud, "btnUndo");
        Tap(hud, "btnShop");
        Host.Run(1);

        Assert.Equal(new[] { enUIEventID.UI_Game_Reset, enUIEventID.UI_Game_Undo }, asked);
        Assert.NotNull(Shown<ShopView>());
    }

    [Fact]
    public void UndoAndHintFollowTheGamesEvents()
    {
        GameView hud = Play(1, 1);

        HUIEventHelper.ShowGameUndoButton();
        HUIEventHelper.SetGameHintButtonEnable(false);
        Host.Run(0.5f);

        Assert.True(Part(hud, "btnUndo").activeSelf);
        Assert.False(Part(hud, "btnHint").GetComponent<Button>().interactable);
    }

    [Fact]
    public void PauseTogglesSoundAndAskingAFriendSharesAScreenshot()
    {
        Tap(Play(1, 1), "btnPause");
        PauseView pause = Shown<PauseView>();
        Part(pause, "soundToggle").GetComponent<Toggle>().isOn = true;
        Assert.True(AudioManager.IsMuted);

        Tap(pause, "OnAskFriends");
        Host.Run(0.5f);

        Assert.Null(Shown<PauseView>());
        Assert.NotNull(Shown<GameView>());
        Assert.Contains(Host.Log, l => l.StartsWith("ShareNative:") && l.Contains("level_share.jpg"));
    }

    [Fact]
    public void PauseSectionSelectLeadsHomeToTheSectionList()
    {
        Tap(Play(1, 1), "btnPause");
        Tap(Shown<PauseView>(), "OnSectionSelect");

        Assert.True(Host.RunUntil(() => Shown<SectionSelectView>() != null, 5), "no section list");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Null(Shown<GameView>());
    }

    [Fact]
    public void HomeLeavesTheLevelForHome()
    {
        Tap(Play(1, 1), "btnHome");

        Assert.True(Host.RunUntil(() => Shown<HomeView>() != null, 5), "no Home");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Empty(Stack().FindAll(c => c is GameContext));
    }

    [Fact]
    public void ALevelUpWithoutCoinsStillOffersNext()
    {
        Play(1, 1);
        ServerConfig.GetInstance().ServerData.userLevel.levelCoin[1] = 0;
        LevelSettleMentView result = Complete();

        Assert.Equal(1, GameData.GetPlayerData().Level);
        Assert.True(result.levelUp);
        Assert.True(Part(result, "nextBtn").activeSelf);
    }

    [Fact]
    public void ALevelUpRewardIsDoubledByAVideoThenTheNextLevelPlays()
    {
        Play(1, 1);
        ServerConfig.GetInstance().ServerData.adsettings.levelUpVideo = 1;
        LevelSettleMentView result = Complete();
        int coins = GameData.GetPlayerData().Coin;
        Assert.False(Part(result, "nextBtn").activeSelf);
        Assert.True(Part(result, "btnWatchVideo").activeSelf);
        Assert.Equal("30", Part(result, "goldText").GetComponent<Text>().text);

        Tap(Part(result, "btnWatchVideo").GetComponent<Transform>(), "btnVideo");

        WaitForHud("Novice", 2);
        float reward = ServerConfig.GetInstance().ServerData.global.levelUpReward;
        Assert.Equal(coins + (int)(reward * 30) - 30, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void AnInterstitialFollowsTheRemoteConfig()
    {
        // One completed level (plus one) is below the default interstitial_level_show of 3.
        Play(1, 0);
        Complete();
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("[Ads] show interstitial"));

        RemoteConfig.Instance = new RemoteConfig { interstitial_level_show = 1 };
        LevelManager.playGame(GameType.KAMI, 1, 1);
        WaitForHud("Novice", 1);
        Tap(Complete(), "nextBtn");
        Host.Run(1);

        Assert.Contains(Host.Log, l => l == "[Ads] show interstitial: levelFinish");
    }
}
