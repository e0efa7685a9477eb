/*
 * These tests drive the game's views through the Boot helpers. Each test builds a fresh Home on
 * its own data directory, taps bound buttons, and advances the engine clock with Host.Run or
 * Host.RunUntil. It then checks which views Boot.Shown finds and what the player data holds. The
 * "Engine" collection makes xUnit run these tests one after another, so no two of them share
 * engine state at the same time.
 */
using System;
using System.IO;
using System.Linq;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The views that Home, settings, the section list, the pause menu and a level open over
/// themselves: missions, language, level select, the having-fun and discount prompts, the free hint
/// and the Blendoku guide, each through its bound buttons.</summary>
[Collection("Engine")]
public class ViewsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own data path and starts
    /// with no saved player data. Calling Boot.ToHome again with the same path is how a test
    /// restarts the game on the data it has saved.
    /// </summary>
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        // The recursive flag also removes the saved files inside; without it, Directory.Delete
        // throws on a non-empty directory.
        Directory.Delete(dataPath, true);
    }

    /// <summary>A tap on the view's bound button, and half a second for what it opens or closes.</summary>
    static void Tap(Component view, string button)
    {
        Boot.Tap(view, button);
        Host.Run(0.5f);
    }

    static int Coins
    {
        // This reads the saved coin count afresh on each access. Tests copy it into a local before
        // an action and compare it afterwards.
        get { return GameData.GetPlayerData().Coin; }
    }

    static bool GameOnTop()
    {
        // Both checks must hold: the game context is on top of the context stack and its HUD is
        // shown. Tests use this after a prompt closes to show that play can go on.
        return ContextManager.Instance.IsTargetContext(new GameContext()) && Boot.Shown<GameView>(UIType.GameView) != null;
    }

    static MissionView OpenMissions(HomeView home)
    {
        // Tap waits half a second first, so the view has had time to open before Boot.Shown looks
        // it up.
        Tap(home.GetComponentInChildren<MissionButton>(), "missionBtn");
        return Boot.Shown<MissionView>(UIType.MissionView);
    }

    /// <summary>A new player's Home with the daily gift taken, the player's tap on the game, and its
    /// first level's Next: the HUD of the second level.</summary>
    GameView SecondLevel(GameType type)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Play(home, type);
        return Boot.Next();
    }

    [Fact]
    public void MissionsReopenedAfterPlayingShowTheNewProgressAndAClaimPaysOnce()
    {
        HomeView home = Boot.ToHome(dataPath);
        MissionView missions = OpenMissions(home);
        // A new player starts the daily level mission at zero of five, with its finished panel
        // hidden.
        Assert.Equal("0/5", missions.GetComponentInChildren<MissionItemDailyLevelComplete>().progress.text);
        Assert.False(missions.GetComponentInChildren<MissionItemDailyLevelComplete>().panelFinish.activeSelf);
        Tap(missions, "OnBtnCloseClicked");
        Assert.Null(Boot.Shown<MissionView>(UIType.MissionView));

        // The games' own completions stand for the levels played.
        int novice = Boot.Section(GameType.TANGRAM, 0), blocks = Boot.Section(GameType.BLOCKS, 0);
        for (int i = 0; i < 3; i++) Boot.CompleteLevel(GameType.BLOCKS, blocks, i);
        for (int i = 0; i < 2; i++) Boot.CompleteLevel(GameType.TANGRAM, novice, i);
        // The coin badge on Home's mission button reports a reward to claim before the view is
        // reopened.
        Assert.True(home.GetComponentInChildren<MissionButton>().coin.gameObject.activeSelf);

        MissionItemDailyLevelComplete row = OpenMissions(home).GetComponentInChildren<MissionItemDailyLevelComplete>();
        Assert.Equal("5/5", row.progress.text);
        Assert.True(row.claim.gameObject.activeSelf);
        int coins = Coins;
        // The claim is invoked directly, and three seconds are allowed for the payout of 50 coins
        // to land.
        row.claim.onClick.Invoke();
        Host.Run(3);
        Assert.Equal(coins + 50, Coins);
        // Either outcome is accepted, because the claim button may be deactivated or shrunk to
        // zero scale.
        Assert.True(!row.claim.gameObject.activeInHierarchy || row.claim.transform.lossyScale == Vector3.zero);

        Tap(Boot.Shown<MissionView>(UIType.MissionView), "OnBtnCloseClicked");
        // Reopening rebuilds the rows: the claim stays hidden and the coins are unchanged, so the
        // reward cannot be paid a second time.
        row = OpenMissions(home).GetComponentInChildren<MissionItemDailyLevelComplete>();
        Assert.False(row.claim.gameObject.activeInHierarchy);
        Assert.Equal(coins + 50, Coins);

        // NumberLink, unlocked for good by the levels played: its unlock row pays once, then shows its finished panel.
        Tap(Boot.Shown<MissionView>(UIType.MissionView), "OnBtnCloseClicked");
        coins = Coins;
        // Single throws unless exactly one unlock row belongs to NUMBERLINK.
        MissionItemUnlock unlock = OpenMissions(home).GetComponentsInChildren<MissionItemUnlock>().Single(r => r.gameName == GameType.NUMBERLINK);
        unlock.claim.onClick.Invoke();
        Host.Run(3);
        // The expected payout is read from the server config under the key "NUMBERLINK", so the
        // test follows whatever amount is configured.
        Assert.Equal(coins + ServerConfig.Instance.ServerData.mission.unlock.unlockGameCoin["NUMBERLINK"], Coins);
        Tap(Boot.Shown<MissionView>(UIType.MissionView), "OnBtnCloseClicked");
        unlock = OpenMissions(home).GetComponentsInChildren<MissionItemUnlock>().Single(r => r.gameName == GameType.NUMBERLINK);
        Assert.True(unlock.panelFinish.activeInHierarchy);
        Assert.False(unlock.claim.gameObject.activeInHierarchy);
    }

    [Fact]
    public void GoNowOnALockedGamesMissionFindsItOnHomeAndOffersItsUnlock()
    {
        MissionView missions = OpenMissions(Boot.ToHome(dataPath));

        // KAMI is still locked for a new player, so its Go Now leads to the unlock offer instead
        // of the game.
        missions.GetComponentsInChildren<MissionItemUnlock>().Single(r => r.gameName == GameType.KAMI).goNow.onClick.Invoke();

        Assert.Null(Boot.Shown<MissionView>(UIType.MissionView));
        Assert.NotNull(Boot.Shown<UnLockGameView>(UIType.UnLockGameView));
        // Go Now also sets the current game type, which the unlock view is opened for.
        Assert.Equal(GameType.KAMI, LevelManager.gameType);
    }

    [Fact]
    public void AChosenLanguageShowsInSettingsAndHoldsAtTheNextStart()
    {
        Boot.Tap(Boot.ToHome(dataPath), "OnBtnSettingClicked");
        SettingView setting = Boot.Shown<SettingView>(UIType.SettingView);
        Text name = Boot.Field<Text>(setting, "txtLanguageType");
        Assert.Equal("English", name.text);
        Boot.Tap(setting, "OnBtnLanguageClicked");
        Host.Run(0.5f);
        LanguageSettingView view = Boot.Shown<LanguageSettingView>(UIType.LanguageSettingView);
        // The language rows are named by their codes, in the order English then Chinese.
        Assert.Equal(new[] { "en", "zh" }, view.content.transform.Cast<Transform>().Select(t => t.name));

        view.content.transform.Cast<Transform>().Single(t => t.name == "zh").GetComponent<Button>().onClick.Invoke();
        Tap(view, "OnBtnBackClicked");

        // The Text read before the change now shows the new name, so the settings view updates in
        // place when the language view closes.
        Assert.Equal("简体中文", name.text);
        Assert.Null(Boot.Shown<LanguageSettingView>(UIType.LanguageSettingView));
        Assert.NotNull(Boot.Shown<SettingView>(UIType.SettingView));
        // A second ToHome on the same data path stands for the next start; the choice has to come
        // back from saved data.
        Boot.Tap(Boot.ToHome(dataPath), "OnBtnSettingClicked");
        Assert.Equal("简体中文", Boot.Field<Text>(Boot.Shown<SettingView>(UIType.SettingView), "txtLanguageType").text);
    }

    [Fact]
    public void AFinishedSectionListsItsLevelsAndATappedOnePlays()
    {
        HomeView home = Boot.ToHome(dataPath);
        int novice = Boot.Section(GameType.TANGRAM, 0);
        // The game's own completions stand for the levels played.
        for (int i = 0; i < 3; i++) Boot.CompleteLevel(GameType.TANGRAM, novice, i);
        Boot.GameItem(home, GameType.TANGRAM).GetComponent<Button>().onClick.Invoke();
        Host.Run(1);
        // The first child of the section group is section 0, the novice section that was
        // completed.
        Boot.Shown<SectionSelectView>(UIType.SectionSelectView).group.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSelectView>(UIType.LevelSelectView) != null, 5), "no level list");

        Transform levels = Boot.Shown<LevelSelectView>(UIType.LevelSelectView).content.transform;
        // Each level row is named by its one-based number.
        Assert.Equal(new[] { "1", "2", "3" }, levels.Cast<Transform>().Select(t => t.name));
        Assert.All(levels.Cast<Transform>(), t => Assert.True(t.Find("imgFinished").gameObject.activeSelf));
        // Child 1 is the row named "2"; the checks below expect currentLevel 1, so the level index
        // is zero-based.
        levels.GetChild(1).GetComponent<Button>().onClick.Invoke();

        // The wait lasts until the level's scene is active and its HUD is shown, for up to ten
        // seconds.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TangramLevelLoader" && Boot.Shown<GameView>(UIType.GameView) != null, 10), "no level");
        Assert.Equal(novice, LevelManager.currentSection);
        Assert.Equal(1, LevelManager.currentLevel);
        Assert.Null(Boot.Shown<LevelSelectView>(UIType.LevelSelectView));
    }

    [Fact]
    public void ThePauseMenusLevelSelectListsTheSectionAndBackLeadsToTheSections()
    {
        Tap(SecondLevel(GameType.TANGRAM), "btnPause");
        Boot.Tap(Boot.Shown<PauseView>(UIType.PauseView), "OnBtnLevelSelectClicked");
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSelectView>(UIType.LevelSelectView) != null, 5), "no level list");

        LevelSelectView view = Boot.Shown<LevelSelectView>(UIType.LevelSelectView);
        // The level list opens in the Home scene, so the game scene has been left behind.
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        // Only the first level is marked finished: Next completed it, and the second, where pause
        // was pressed, is not finished.
        Assert.Equal(new[] { true, false, false }, view.content.transform.Cast<Transform>().Select(t => t.Find("imgFinished").gameObject.activeSelf));
        Tap(view, "OnBtnBackClicked");

        Assert.Null(Boot.Shown<LevelSelectView>(UIType.LevelSelectView));
        Assert.NotNull(Boot.Shown<SectionSelectView>(UIType.SectionSelectView));
    }

    [Fact]
    public void ALevelEnteredFromHomeAfterFifteenMinutesOpensTheHavingFunPromptThatClosesOnLater()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        GameData.SingleGamePlayTime = 900; // fifteen minutes of play, as the play-time clock counts them
        Boot.Play(home, GameType.TANGRAM);
        HavingFunView view = Boot.Shown<HavingFunView>(UIType.HavingFunView);
        Assert.NotNull(view);

        Tap(view, "OnBtnLaterClicked");

        Assert.Null(Boot.Shown<HavingFunView>(UIType.HavingFunView));
        // After Later, the play-time logic no longer asks to show the prompt, and no rating is
        // recorded.
        Assert.False(GamePlayTimeLogic.Instance.NeedShow());
        Assert.False(GameData.IsRateus);
        Assert.True(GameOnTop());
    }

    [Fact]
    public void TheDiscountOfferForAHintBuyerBuysThroughTheStoreAndClosesAndTheLevelGoesOn()
    {
        // The hint used on this level is what makes the player a hint buyer for the offer.
        Boot.Tap(SecondLevel(GameType.TANGRAM), "btnHint");
        GameData.TodayOnlineTime = 901; // fifteen minutes online today, as the online clock counts them
        // Finishing this level moves play on, and the discount offer opens over the next one.
        Boot.Next();
        DiscountView view = Boot.Shown<DiscountView>(UIType.DiscountView);
        Assert.NotNull(view);
        Assert.Equal("$1.99", Boot.Field<Text>(view, "price").text);
        int coins = Coins;

        Tap(view, "OnBtnBuyClicked");
        // The log shows the store answered the discounted coin purchase as unpaid. That is why the
        // coin count stays the same and the offer stays open until Close is tapped.
        Assert.Contains("[IAP] purchase of " + IAPConfig.ID_480_COIN_DISCOUNT + " answered unpaid", Host.Log);
        Assert.Equal(coins, Coins);
        Assert.NotNull(Boot.Shown<DiscountView>(UIType.DiscountView));
        Tap(view, "OnBtnCloseClicked");

        Assert.Null(Boot.Shown<DiscountView>(UIType.DiscountView));
        Assert.True(GameOnTop());
    }

    [Fact]
    public void TheFreeHintAfterTheGamePagesVideoHelpsWithoutCoins()
    {
        GameView hud = SecondLevel(GameType.TANGRAM);
        int coins = Coins;
        // The video button takes time before the free hint view appears, so the test polls for up
        // to five seconds.
        Boot.Tap(hud, "btnVideo");
        Assert.True(Host.RunUntil(() => Boot.Shown<FreeHintView>(UIType.FreeHintView) != null, 5), "no free hint");

        Tap(Boot.Shown<FreeHintView>(UIType.FreeHintView), "OnBtnHintClicked");

        Assert.Null(Boot.Shown<FreeHintView>(UIType.FreeHintView));
        // The loader's hintedIndex list holds exactly one entry, which means one hint was applied,
        // and it was paid for by the video instead of coins.
        Assert.Single(Boot.Field<System.Collections.Generic.List<int>>(UnityEngine.Object.FindObjectOfType<TangramLevelLoader>(), "hintedIndex"));
        Assert.Equal(coins, Coins);
        Assert.True(GameOnTop());
    }

    [Fact]
    public void TheBlendokuGuideShowsItsLevelTypesRulesAndItsCloseLetsPlayGoOn()
    {
        SecondLevel(GameType.BLENDOKU); // tried through its unlock pop-up's video; the second level is the first clone level
        Assert.True(Host.RunUntil(() => Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView) != null, 5), "no guide");

        BlendokuGuideView view = Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView);
        // The guide picks its image by level type; Assert.Same requires the very sprite stored for
        // the clone type.
        Assert.Same(view.guideSprites[Blendoku.GameType.GAME_TYPE_CLONE], Boot.Field<Image>(view, "imgGuide").sprite);
        Tap(view, "OnBtnCloseClicked");

        Assert.Null(Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView));
        Assert.True(GameOnTop());
    }
}
