/*
 * Plays Kami levels from Home through the HUD, pause, completion and result screen. Play(level)
 * reaches the given level by repeated Next. WaitForHud waits until the scene, the current level
 * and the HUD all agree. Complete reports the solve the way a game does and returns the result
 * screen. Dispose puts back a default RemoteConfig, because one test replaces the shared static
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        // Without this reset the interstitial setting of one test would carry into every later
        // test.
        RemoteConfig.Instance = new RemoteConfig();
        Directory.Delete(dataPath, true);
    }

    /// <summary>A new player's Home, the daily gift taken, Kami tried through its unlock pop-up's video
    /// and played from its guide level on to the given level of its first section by Next.</summary>
    GameView Play(int level)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Play(home, GameType.KAMI);
        // Level is 0-based, so Play(2) uses two Nexts and lands on the third level.
        for (int i = 0; i < level; i++) Boot.Next();
        return WaitForHud("Novice", level);
    }

    static GameView WaitForHud(string section, int level)
    {
        // A level counts as loaded only when the HUD is shown, KamiGame is the active scene and
        // the current level matches. Any one of these can change before the others.
        Assert.True(Host.RunUntil(() => Shown<GameView>(UIType.GameView) != null && SceneManager.GetActiveScene().name == "KamiGame" && LevelManager.currentLevel == level, 10), "no game HUD");
        Host.Run(0.5f);
        GameView hud = Shown<GameView>(UIType.GameView);
        // The HUD label is 1-based: level index 1 shows "Novice - 2".
        Assert.Equal(section + " - " + (level + 1), Part(hud, "txtLevel").GetComponent<Text>().text);
        return hud;
    }

    static LevelSettleMentView Complete()
    {
        LevelManager.levelComplete();
        return Result();
    }

    [Fact]
    public void CompletingALevelSavesProgressPaysExperienceAndNextPlaysTheFollowingOne()
    {
        Play(0);
        LevelSettleMentView result = Complete();

        Assert.Equal(1, GameData.GetCompletedSectionCount(GameType.KAMI, Section(GameType.KAMI, 0)));
        // One completed level pays 10 experience.
        Assert.Equal(10, GameData.GetPlayerData().Exp);
        // The result screen replaces the HUD.
        Assert.Null(Shown<GameView>(UIType.GameView));
        Tap(result, "nextBtn");

        WaitForHud("Novice", 1);
        Assert.Equal(1, GameData.GetLastPlayLevel(GameType.KAMI));
        // Next starts the following level without stacking a second GameContext.
        Assert.Single(Stack().FindAll(c => c is GameContext));
    }

    [Fact]
    public void ANewlyFinishedSectionLeadsToTheSectionListAndItsReplayedLastLevelToTheNextSection()
    {
        // Index 2 is the last of the three Novice levels, so completing it finishes the section.
        Play(2);
        Tap(Complete(), "nextBtn");

        Assert.True(Host.RunUntil(() => Shown<SectionSelectView>(UIType.SectionSelectView) != null, 5), "no section list");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal(3, GameData.GetCompletedSectionCount(GameType.KAMI, Section(GameType.KAMI, 0)));
        // A newly finished section sends the player to the section list in Home, which leaves no
        // GameContext on the stack.
        Assert.Empty(Stack().FindAll(c => c is GameContext));
        Host.Run(1.5f);
        Transform novice = Shown<SectionSelectView>(UIType.SectionSelectView).group.transform.GetChild(0);
        // The badge animator's current state, read from its private m_StateHash, must be the
        // AchStar state.
        Assert.Equal(Animator.StringToHash("AchStar"), Field<int>(novice.Find("imgBadge").GetComponent<Animator>(), "m_StateHash"));

        // The finished section lists its levels; the last one played again leads on.
        novice.GetComponent<Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => Shown<LevelSelectView>(UIType.LevelSelectView) != null, 5), "no level list");
        // Level buttons are named 1-based, so "3" replays index 2, the section's last level.
        Shown<LevelSelectView>(UIType.LevelSelectView).content.transform.Cast<Transform>().Single(t => t.name == "3").GetComponent<Button>().onClick.Invoke();
        WaitForHud("Novice", 2);
        Tap(Complete(), "nextBtn");

        // A replayed last level leads to level 0 of the next section, Regular.
        WaitForHud("Regular", 0);
        Assert.Equal(Section(GameType.KAMI, 1), LevelManager.currentSection);
    }

    [Fact]
    public void TheGuideLevelShowsSkipInsteadOfTheActionButtons()
    {
        GameView hud = Play(0);
        bool skipped = false;
        // The listener is added before the tap, so the skip event is caught.
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, e => skipped = true);
        // During the guide level the action buttons stay hidden until skip.
        Assert.False(Part(hud, "buttons").activeSelf);

        Tap(hud, "btnSkip");

        Assert.True(skipped);
        Assert.True(Part(hud, "buttons").activeSelf);
        Assert.False(Part(hud, "btnSkip").activeSelf);
    }

    /// <summary>Hints take coins without end in OneStroke, whose reset gives the hint back (Kami's hint
    /// solves its short levels at once): its guide level skipped, a hint, then reset and hint in turn.</summary>
    [Fact]
    public void HintPaysItsPriceItsDailyMissionHalvesItAndWithTooFewCoinsTheShopOpens()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        GameView hud = Boot.Play(home, GameType.ONESTROKE);
        Tap(hud, "btnSkip");
        // half is the daily-mission price: a price of 30 gives 15.
        int coins = GameData.GetPlayerData().Coin, price = GameData.GetHintCoin(), half = Mathf.RoundToInt(price * 0.5f), hinted = 0;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, e => hinted++);
        Button hint = Field<Button>(hud, "btnHint");

        Tap(hud, "btnHint");
        Host.Run(1);
        Assert.Equal(1, hinted);
        Assert.Equal(coins - price, GameData.GetPlayerData().Coin);
        Assert.Equal((coins - price).ToString(), Part(hud, "txtGold").GetComponent<Text>().text);
        // A used hint stays disabled until reset brings it back.
        Assert.False(hint.interactable);
        Tap(hud, "btnReset");
        Assert.True(hint.interactable);

        // The count starts at 1 because one hint is already spent, so the daily hint mission
        // reaches its target.
        for (int i = 1; i < ServerConfig.GetInstance().ServerData.mission.dailyHint.Target; i++) { Tap(hud, "btnHint"); Tap(hud, "btnReset"); }
        Tap(hud, "btnMission");
        Host.Run(0.5f);
        MissionView missions = Shown<MissionView>(UIType.MissionView);
        missions.GetComponentInChildren<MissionItemDailyHint>().claim.onClick.Invoke();
        Host.Run(3);
        Tap(missions, "OnBtnCloseClicked");
        Host.Run(1);
        Assert.Equal(half.ToString(), Part(hud, "txtHintCoint").GetComponent<Text>().text);
        Assert.True(Part(hud, "contHalfTip").activeSelf);
        // Claiming the mission halves the hint price for one hour, shown counting down from
        // 00:59:5x.
        Assert.StartsWith("00:59:5", Part(hud, "txtHalfCountDown").GetComponent<Text>().text);

        // Up to 30 hint-and-reset rounds spend the coins until they are below even the half price.
        for (int i = 0; i < 30 && GameData.GetPlayerData().Coin >= half; i++) { Tap(hud, "btnHint"); Tap(hud, "btnReset"); }
        hinted = 0;
        coins = GameData.GetPlayerData().Coin;
        Tap(hud, "btnHint");
        Host.Run(1);

        Assert.NotNull(Shown<ShopView>(UIType.ShopView));
        Assert.Equal(0, hinted);
        // With too few coins the hint opens the shop instead, raises no hint event and charges
        // nothing.
        Assert.Equal(coins, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void ResetAndUndoAskTheGameAndShopOpensTheShop()
    {
        GameView hud = Play(1);
        var asked = new List<enUIEventID>();
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, e => asked.Add(e.m_eventID));
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Undo, e => asked.Add(e.m_eventID));

        Tap(hud, "btnReset");
        Tap(hud, "btnUndo");
        Tap(hud, "btnShop");
        Host.Run(1);

        // Reset and undo only raise their events, in tap order, for the game to act on.
        Assert.Equal(new[] { enUIEventID.UI_Game_Reset, enUIEventID.UI_Game_Undo }, asked);
        Assert.NotNull(Shown<ShopView>(UIType.ShopView));
    }

    [Fact]
    public void PauseTogglesSoundAndAskingAFriendSharesAScreenshot()
    {
        Tap(Play(1), "btnPause");
        PauseView pause = Shown<PauseView>(UIType.PauseView);
        Part(pause, "soundToggle").GetComponent<Toggle>().isOn = true;
        // Switching the pause toggle on mutes the sound globally.
        Assert.True(AudioManager.IsMuted);

        Tap(pause, "OnAskFriends");
        Host.Run(0.5f);

        Assert.Null(Shown<PauseView>(UIType.PauseView));
        Assert.NotNull(Shown<GameView>(UIType.GameView));
        // Asking friends closes the pause view, returns to the HUD and shares a level_share.jpg
        // screenshot.
        Assert.Contains(Host.Log, l => l.StartsWith("ShareNative:") && l.Contains("level_share.jpg"));
    }

    [Fact]
    public void PauseSectionSelectLeadsToTheSectionListAndHomeLeavesTheLevelForHome()
    {
        Tap(Play(1), "btnPause");
        Tap(Shown<PauseView>(UIType.PauseView), "OnSectionSelect");

        Assert.True(Host.RunUntil(() => Shown<SectionSelectView>(UIType.SectionSelectView) != null, 5), "no section list");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Null(Shown<GameView>(UIType.GameView));
        Host.Run(1.5f);
        // The first section continues at its next unplayed level, index 1.
        Shown<SectionSelectView>(UIType.SectionSelectView).group.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();

        Tap(WaitForHud("Novice", 1), "btnHome");

        Assert.True(Host.RunUntil(() => Shown<HomeView>(UIType.HomeView) != null, 5), "no Home");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        // Home from the HUD unloads the level, and no GameContext remains.
        Assert.Empty(Stack().FindAll(c => c is GameContext));
    }

    [Fact]
    public void ALevelUpWithoutCoinsStillOffersNext()
    {
        Play(1);
        // A zero coin reward for reaching player level 1 must not hide Next.
        ServerConfig.GetInstance().ServerData.userLevel.levelCoin[1] = 0;
        LevelSettleMentView result = Complete();

        // Two completed levels reach player level 1.
        Assert.Equal(1, GameData.GetPlayerData().Level);
        Assert.True(result.levelUp);
        Assert.True(Part(result, "nextBtn").activeSelf);
    }

    [Fact]
    public void ALevelUpRewardIsDoubledByAVideoThenTheNextLevelPlays()
    {
        Play(1);
        // Turning on the level-up video offer swaps Next for the video button, with the 30-coin
        // reward shown.
        ServerConfig.GetInstance().ServerData.adsettings.levelUpVideo = 1;
        LevelSettleMentView result = Complete();
        int coins = GameData.GetPlayerData().Coin;
        Assert.False(Part(result, "nextBtn").activeSelf);
        Assert.True(Part(result, "btnWatchVideo").activeSelf);
        Assert.Equal("30", Part(result, "goldText").GetComponent<Text>().text);

        Tap(Part(result, "btnWatchVideo").GetComponent<Transform>(), "btnVideo");

        WaitForHud("Novice", 2);
        float reward = ServerConfig.GetInstance().ServerData.global.levelUpReward;
        // The 30 shown is already in coins when they are read, so the video adds the difference: a
        // reward of 2 leaves coins + 60 - 30.
        Assert.Equal(coins + (int)(reward * 30) - 30, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void AnInterstitialFollowsTheRemoteConfig()
    {
        Play(1);
        // As the server would send it: no interstitial before the fourth level.
        RemoteConfig.Instance = new RemoteConfig { interstitial_level_show = 4 };
        Tap(Complete(), "nextBtn");
        WaitForHud("Novice", 2);
        // Completing level index 1 shows no interstitial under this setting.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("[Ads] show interstitial"));

        Tap(Complete(), "nextBtn");
        Host.Run(1);

        // The next completion, of index 2, shows one tagged levelFinish.
        Assert.Contains(Host.Log, l => l == "[Ads] show interstitial: levelFinish");
    }
}
