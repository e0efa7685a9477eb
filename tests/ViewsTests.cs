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
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>The view's bound button (a child named after its handler) tapped.</summary>
    static void Tap(Component view, string handler)
    {
        foreach (Transform child in view.transform)
            if (child.name == handler) child.GetComponent<Button>().onClick.Invoke();
        Host.Run(0.5f);
    }

    static int Coins
    {
        get { return GameData.GetPlayerData().Coin; }
    }

    static bool GameOnTop()
    {
        return ContextManager.Instance.IsTargetContext(new GameContext()) && Boot.Shown<GameView>(UIType.GameView) != null;
    }

    /// <summary>Home's mission button pressed (not bound on Home's prefab yet: its handler).</summary>
    static MissionView OpenMissions(HomeView home)
    {
        Boot.Tap(home.GetComponentInChildren<MissionButton>(), "missionBtn");
        Host.Run(0.5f);
        return Boot.Shown<MissionView>(UIType.MissionView);
    }

    /// <summary>A new player's Home with the daily gift taken, and the player's tap on the game: its
    /// first level, done as the game reports a solved board, then the result screen's Next.</summary>
    GameView SecondLevel(GameType type)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.GameItem(home, type).GetComponent<Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => Boot.Shown<GameView>(UIType.GameView) != null, 10), "no level");
        Host.Run(1);
        return Next();
    }

    /// <summary>The level solved, then the result screen's Next: the HUD of the following level.</summary>
    static GameView Next()
    {
        int level = LevelManager.currentLevel;
        LevelManager.levelComplete();
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSettleMentView>(UIType.LevelSettleMentView) != null, 5), "no result screen");
        Host.Run(3);
        Boot.Field<Button>(Boot.Shown<LevelSettleMentView>(UIType.LevelSettleMentView), "nextBtn").onClick.Invoke();
        Assert.True(Host.RunUntil(() => Boot.Shown<GameView>(UIType.GameView) != null && LevelManager.currentLevel == level + 1, 10), "no next level");
        Host.Run(1);
        return Boot.Shown<GameView>(UIType.GameView);
    }

    [Fact]
    public void MissionsReopenedAfterPlayingShowTheNewProgressAndAClaimPaysOnce()
    {
        HomeView home = Boot.ToHome(dataPath);
        MissionView missions = OpenMissions(home);
        Assert.Equal("0/5", missions.GetComponentInChildren<MissionItemDailyLevelComplete>().progress.text);
        Tap(missions, "OnBtnCloseClicked");
        Assert.Null(Boot.Shown<MissionView>(UIType.MissionView));

        int novice = GameConfig.GetSections(GameType.TANGRAM)[0].Id, blocks = GameConfig.GetSections(GameType.BLOCKS)[0].Id;
        for (int i = 0; i < 3; i++) Boot.CompleteLevel(GameType.BLOCKS, blocks, i);
        for (int i = 0; i < 2; i++) Boot.CompleteLevel(GameType.TANGRAM, novice, i);
        Assert.True(home.GetComponentInChildren<MissionButton>().coin.gameObject.activeSelf);

        MissionItemDailyLevelComplete row = OpenMissions(home).GetComponentInChildren<MissionItemDailyLevelComplete>();
        Assert.Equal("5/5", row.progress.text);
        Assert.True(row.claim.gameObject.activeSelf);
        int coins = Coins;
        row.claim.onClick.Invoke();
        Host.Run(3);
        Assert.Equal(coins + 50, Coins);

        Tap(Boot.Shown<MissionView>(UIType.MissionView), "OnBtnCloseClicked");
        row = OpenMissions(home).GetComponentInChildren<MissionItemDailyLevelComplete>();
        Assert.False(row.claim.gameObject.activeSelf);
        Assert.Equal(coins + 50, Coins);
    }

    [Fact]
    public void GoNowOnALockedGamesMissionFindsItOnHomeAndOffersItsUnlock()
    {
        MissionView missions = OpenMissions(Boot.ToHome(dataPath));

        missions.GetComponentsInChildren<MissionItemUnlock>().Single(r => r.gameName == GameType.KAMI).goNow.onClick.Invoke();

        Assert.Null(Boot.Shown<MissionView>(UIType.MissionView));
        Assert.NotNull(Boot.Shown<UnLockGameView>(UIType.UnLockGameView));
        Assert.Equal(GameType.KAMI, LevelManager.gameType);
    }

    [Fact]
    public void AChosenLanguageShowsInSettingsAndHoldsAtTheNextStart()
    {
        // Home's settings button and the settings' language button are not bound yet: their handlers.
        Boot.Tap(Boot.ToHome(dataPath), "OnBtnSettingClicked");
        SettingView setting = Boot.Shown<SettingView>(UIType.SettingView);
        Text name = Boot.Field<Text>(setting, "txtLanguageType");
        Assert.Equal("English", name.text);
        Boot.Tap(setting, "OnBtnLanguageClicked");
        Host.Run(0.5f);
        LanguageSettingView view = Boot.Shown<LanguageSettingView>(UIType.LanguageSettingView);
        Assert.Equal(new[] { "en", "zh" }, view.content.transform.Cast<Transform>().Select(t => t.name));

        view.content.transform.Cast<Transform>().Single(t => t.name == "zh").GetComponent<Button>().onClick.Invoke();
        Tap(view, "OnBtnBackClicked");

        Assert.Equal("简体中文", name.text);
        Assert.Null(Boot.Shown<LanguageSettingView>(UIType.LanguageSettingView));
        Assert.NotNull(Boot.Shown<SettingView>(UIType.SettingView));
        Boot.Tap(Boot.ToHome(dataPath), "OnBtnSettingClicked");
        Assert.Equal("简体中文", Boot.Field<Text>(Boot.Shown<SettingView>(UIType.SettingView), "txtLanguageType").text);
    }

    [Fact]
    public void AFinishedSectionListsItsLevelsAndATappedOnePlays()
    {
        HomeView home = Boot.ToHome(dataPath);
        int novice = GameConfig.GetSections(GameType.TANGRAM)[0].Id;
        for (int i = 0; i < 3; i++) Boot.CompleteLevel(GameType.TANGRAM, novice, i);
        Boot.GameItem(home, GameType.TANGRAM).GetComponent<Button>().onClick.Invoke();
        Host.Run(1);
        Boot.Shown<SectionSelectView>(UIType.SectionSelectView).group.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSelectView>(UIType.LevelSelectView) != null, 5), "no level list");

        Transform levels = Boot.Shown<LevelSelectView>(UIType.LevelSelectView).content.transform;
        Assert.Equal(new[] { "1", "2", "3" }, levels.Cast<Transform>().Select(t => t.name));
        Assert.All(levels.Cast<Transform>(), t => Assert.True(t.Find("imgFinished").gameObject.activeSelf));
        levels.GetChild(1).GetComponent<Button>().onClick.Invoke();

        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TangramLevelLoader" && Boot.Shown<GameView>(UIType.GameView) != null, 10), "no level");
        Assert.Equal(novice, LevelManager.currentSection);
        Assert.Equal(1, LevelManager.currentLevel);
        Assert.Null(Boot.Shown<LevelSelectView>(UIType.LevelSelectView));
    }

    [Fact]
    public void ThePauseMenusLevelSelectListsTheSectionAndBackLeadsToTheSections()
    {
        Boot.Field<Button>(SecondLevel(GameType.TANGRAM), "btnPause").onClick.Invoke();
        Host.Run(0.5f);
        // The pause menu's level select is not bound on its prefab yet: its handler.
        Boot.Tap(Boot.Shown<PauseView>(UIType.PauseView), "OnBtnLevelSelectClicked");
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSelectView>(UIType.LevelSelectView) != null, 5), "no level list");

        LevelSelectView view = Boot.Shown<LevelSelectView>(UIType.LevelSelectView);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { true, false, false }, view.content.transform.Cast<Transform>().Select(t => t.Find("imgFinished").gameObject.activeSelf));
        Tap(view, "OnBtnBackClicked");

        Assert.Null(Boot.Shown<LevelSelectView>(UIType.LevelSelectView));
        Assert.NotNull(Boot.Shown<SectionSelectView>(UIType.SectionSelectView));
    }

    [Fact]
    public void TheHavingFunPromptAfterFifteenMinutesClosesOnLaterAndTheLevelGoesOn()
    {
        SecondLevel(GameType.TANGRAM);
        GameData.SingleGamePlayTime = 900; // fifteen minutes of play
        Next();
        HavingFunView view = Boot.Shown<HavingFunView>(UIType.HavingFunView);
        Assert.NotNull(view);

        Tap(view, "OnBtnLaterClicked");

        Assert.Null(Boot.Shown<HavingFunView>(UIType.HavingFunView));
        Assert.False(GamePlayTimeLogic.Instance.NeedShow());
        Assert.False(GameData.IsRateus);
        Assert.True(GameOnTop());
    }

    [Fact]
    public void TheDiscountOfferForAHintBuyerBuysThroughTheStoreAndClosesAndTheLevelGoesOn()
    {
        Boot.Field<Button>(SecondLevel(GameType.TANGRAM), "btnHint").onClick.Invoke();
        GameData.TodayOnlineTime = 901; // fifteen minutes online today
        Next();
        DiscountView view = Boot.Shown<DiscountView>(UIType.DiscountView);
        Assert.NotNull(view);
        Assert.Equal("$1.99", Boot.Field<Text>(view, "price").text);
        int coins = Coins;

        Tap(view, "OnBtnBuyClicked");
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
        Boot.Field<Button>(hud, "btnVideo").onClick.Invoke();
        Assert.True(Host.RunUntil(() => Boot.Shown<FreeHintView>(UIType.FreeHintView) != null, 5), "no free hint");

        Tap(Boot.Shown<FreeHintView>(UIType.FreeHintView), "OnBtnHintClicked");

        Assert.Null(Boot.Shown<FreeHintView>(UIType.FreeHintView));
        Assert.Single(Boot.Field<System.Collections.Generic.List<int>>(UnityEngine.Object.FindObjectOfType<TangramLevelLoader>(), "hintedIndex"));
        Assert.Equal(coins, Coins);
        Assert.True(GameOnTop());
    }

    [Fact]
    public void TheBlendokuGuideShowsItsLevelTypesRulesAndItsCloseLetsPlayGoOn()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        GameData.Instance.mGameUnlockData.DoUnlockGame("BLENDOKU", enUnlockGameType.buy); // as its unlock does
        Boot.GameItem(home, GameType.BLENDOKU).GetComponent<Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => Boot.Shown<GameView>(UIType.GameView) != null, 10), "no level");
        Host.Run(1);
        Next(); // the second level is the first clone level
        Assert.True(Host.RunUntil(() => Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView) != null, 5), "no guide");

        BlendokuGuideView view = Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView);
        Assert.Same(view.guideSprites[Blendoku.GameType.GAME_TYPE_CLONE], Boot.Field<Image>(view, "imgGuide").sprite);
        Tap(view, "OnBtnCloseClicked");

        Assert.Null(Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView));
        Assert.True(GameOnTop());
    }
}
