/*
 * Drives Home and the screens it opens through the Boot and Host helpers, starting each test from
 * a new data directory that Dispose deletes. Taps invoke a button's onClick directly and then
 * advance the engine by one second, so views can open before the asserts read their texts, active
 * flags and saved GameData. The Engine collection keeps these tests from running in parallel with
 * others in that collection, because they share the engine's static state.
 */
using System;
using System.IO;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Home and the screens it opens: the game list, sections, settings, player level, honors.</summary>
[Collection("Engine")]
public class HomeTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own new data path and starts
    /// as a new player.
    /// </summary>
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        // The recursive delete removes everything the test saved, including files written below
        // the path.
        Directory.Delete(dataPath, true);
    }

    static void Tap(GameObject item)
    {
        // Invoking onClick skips pointer input, so a tap works even when the button is covered or
        // still animating.
        item.GetComponent<Button>().onClick.Invoke();
        // One second of engine time lets the view the tap opens appear before the caller looks for
        // it.
        Host.Run(1);
    }

    static string Text(GameObject item, string path)
    {
        // Find returns null for a wrong path, so a renamed child fails here with a null reference
        // instead of a wrong text.
        return item.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>Home with the first level of Tangram done (the game's own completion stands for the
    /// level played), and the player's tap on Tangram.</summary>
    SectionSelectView ToTangramSections()
    {
        HomeView home = Boot.ToHome(dataPath);
        // With level 0 already complete, the Tangram tap opens the section list. Without it, the
        // same tap plays the guide level, as TappingALockedGame... shows.
        Boot.CompleteLevel(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 0), 0);
        Tap(Boot.GameItem(home, GameType.TANGRAM));
        SectionSelectView sections = Boot.Shown<SectionSelectView>(UIType.SectionSelectView);
        Assert.NotNull(sections);
        return sections;
    }

    [Fact]
    public void TheGameListShowsProgressLockTrialAndNewStates()
    {
        Boot.Play(Boot.ToHome(dataPath), GameType.KAMI);
        // One solved level during the Kami trial gives Kami progress "1/N" while no section is
        // finished, so its badge reads "0/sections".
        LevelManager.levelComplete(); // the trial's first level solved, as the game reports it
        Host.Run(1);
        HomeView home = Boot.ToHome(dataPath);

        GameObject blocks = Boot.GameItem(home, GameType.BLOCKS), numberLink = Boot.GameItem(home, GameType.NUMBERLINK), kami = Boot.GameItem(home, GameType.KAMI);
        Assert.Equal("1/" + GameConfig.GetLevelsCount(GameType.KAMI), Text(kami, "contUnlock/cont/txtLevelProgress"));
        Assert.Equal("0/" + GameConfig.GetSectionsCount(GameType.KAMI), Text(kami, "contUnlock/cont/txtBadge"));
        Assert.False(blocks.transform.Find("contUnlock/contLock").gameObject.activeSelf);
        // NumberLink is still locked for a new player: its lock shows with "LOCKED" and a gray
        // icon. Kami shows the same lock but labelled "Trial" with a white icon.
        Assert.True(numberLink.transform.Find("contUnlock/contLock").gameObject.activeSelf);
        Assert.Equal("LOCKED", Text(numberLink, "contUnlock/contLock/imgLabelLock/Text"));
        Assert.Equal("Trial", Text(kami, "contUnlock/contLock/imgLabelLock/Text"));
        Assert.Equal(Color.white, kami.transform.Find("contUnlock/contIcon/imgIcon").GetComponent<Image>().color);
        Assert.Equal(Color.gray, numberLink.transform.Find("contUnlock/contIcon/imgIcon").GetComponent<Image>().color);
        // Games that came after the first release show the new badge until played.
        Assert.True(Boot.GameItem(home, GameType.BLENDOKU).transform.Find("contUnlock/imgNewGame").gameObject.activeSelf);
        // Kami has been played in the trial, so its new badge is gone.
        Assert.False(kami.transform.Find("contUnlock/imgNewGame").gameObject.activeSelf);
        Assert.False(blocks.transform.Find("contUnlock/imgNewGame").gameObject.activeSelf);
    }

    [Fact]
    public void PlayedLevelsFillTheExperienceBarRaiseThePlayerLevelAndUnlockAGame()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        // The games' own completions stand for the levels played before.
        Boot.CompleteLevel(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 0), 0);
        // One completed level gives 10 experience on the bar, which is not yet enough for player
        // level 1.
        Assert.Equal(10, Boot.Field<Slider>(home, "sliderPlayerExp").value);
        Assert.Equal("LV.0", Boot.Field<Text>(home, "txtLevel").text);

        // The second level raises the player to level 1, and the player level view opened from the
        // bar shows the same number as the header.
        Boot.CompleteLevel(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 0), 1);
        Boot.Tap(home, "OnBtnPlayerExpClicked");
        PlayerLevelView view = Boot.Shown<PlayerLevelView>(UIType.PlayerLevelView);
        Assert.Equal("1", Boot.Field<Text>(view, "playerLevel").text);
        Assert.Equal("LV.1", Boot.Field<Text>(home, "txtLevel").text);
        Boot.Tap(view, "UIPopSelf");
        Host.Run(1);

        // Three Tangram levels, one Blocks level and the played Kami level make five levels, and
        // the last of them reaches player level 2.
        Boot.CompleteLevel(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 0), 2);
        Boot.CompleteLevel(GameType.BLOCKS, Boot.Section(GameType.BLOCKS, 0), 0);
        Boot.Play(home, GameType.KAMI);
        Boot.Tap(Boot.Next(), "btnHome"); // the level that reaches level 2
        Assert.True(Host.RunUntil(() => Boot.Shown<UnLockNewGameView>(UIType.UnLockNewGameView) != null, 10), "no new game shown");

        Assert.Equal(2, GameData.GetPlayerData().Level);
        // The unlock pop-up for the level-2 game sets LevelManager.gameType to NumberLink, and
        // Home then shows that game without its lock.
        Assert.Equal(GameType.NUMBERLINK, LevelManager.gameType);
        Assert.False(Boot.GameItem(Boot.Shown<HomeView>(UIType.HomeView), GameType.NUMBERLINK).transform.Find("contUnlock/contLock").gameObject.activeSelf);
    }

    [Fact]
    public void TheDailyGiftsCoinsShowInHomesHeader()
    {
        HomeView home = Boot.ToHome(dataPath);
        int coins = GameData.GetPlayerData().Coin;

        Boot.ClaimDailyGift();
        // Three seconds give the header's coin counter time to reach the new total before its text
        // is compared.
        Host.Run(3);

        Assert.True(GameData.GetPlayerData().Coin > coins);
        Assert.Equal(GameData.GetPlayerData().Coin.ToString(), Boot.Field<Text>(home, "txtCoin").text);
    }

    [Fact]
    public void TappingALockedGameOpensItsUnlockViewAndANewGameItsGuideLevel()
    {
        HomeView home = Boot.ToHome(dataPath);

        Tap(Boot.GameItem(home, GameType.NUMBERLINK));
        Assert.NotNull(Boot.Shown<UnLockGameView>(UIType.UnLockGameView));
        // A tap on a locked game opens its unlock view and still records that game as the current
        // one.
        Assert.Equal(GameType.NUMBERLINK, LevelManager.gameType);
        Boot.Tap(Boot.Shown<UnLockGameView>(UIType.UnLockGameView), "OnBtnCloseClicked");
        Host.Run(0.5f);

        // For a new player the first tap on an unlocked game skips the section list. It loads
        // level 0 of the first section in the Tangram loader scene and records Tangram as the last
        // game played.
        Tap(Boot.GameItem(home, GameType.TANGRAM));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TangramLevelLoader", 10));
        Assert.Equal(Boot.Section(GameType.TANGRAM, 0), LevelManager.currentSection);
        Assert.Equal(0, LevelManager.currentLevel);
        Assert.Equal(GameType.TANGRAM, GameData.GetLastPlayGame());
    }

    [Fact]
    public void AnUnlockedGameOpensItsSectionsWithProgressAndLocksAndALockedOneUnlocksForItsCoins()
    {
        SectionSelectView view = ToTangramSections();

        Assert.Equal(2, view.group.transform.childCount);
        GameObject novice = view.group.transform.GetChild(0).gameObject, regular = view.group.transform.GetChild(1).gameObject;
        // Novice has one of its three levels done and no lock. Regular is locked with its price of
        // 100 coins shown on the unlock label.
        Assert.Equal("1/3", Text(novice, "progress"));
        Assert.False(novice.transform.Find("lock").gameObject.activeSelf);
        Assert.True(regular.transform.Find("lock").gameObject.activeSelf);
        Assert.Equal("100", Text(regular, "unlock/Text"));
        int coins = GameData.GetPlayerData().Coin;

        Tap(regular);
        // The unlock object in the pop-up spends the coins. Afterwards the pop-up is closed,
        // exactly the price is taken, and GameLockData reports the section as open.
        Boot.Tap(Boot.Shown<UnLockSectionView>(UIType.UnLockSectionView), "unlockObject");
        Host.Run(1);

        Assert.Null(Boot.Shown<UnLockSectionView>(UIType.UnLockSectionView));
        Assert.Equal(coins - 100, GameData.GetPlayerData().Coin);
        Assert.False(GameLockData.Instance.IsLock(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 1)));
    }

    [Fact]
    public void ASectionTapPlaysItsNextLevelOnce()
    {
        SectionSelectView view = ToTangramSections();

        Tap(view.group.transform.GetChild(0).gameObject);

        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TangramLevelLoader", 10));
        // With level 0 done, the section tap plays the next unplayed level, index 1, without
        // opening a level list.
        Assert.Equal(1, LevelManager.currentLevel);
        Assert.Equal(Boot.Section(GameType.TANGRAM, 0), LevelManager.currentSection);
        // Exactly one GameContext on the stack shows the tap started the level only once, and the
        // section list closes behind it.
        Assert.Single(Boot.Stack().FindAll(c => c is GameContext));
        Assert.Null(Boot.Shown<SectionSelectView>(UIType.SectionSelectView));
    }

    [Fact]
    public void BackFromTheSectionsReturnsHome()
    {
        SectionSelectView view = ToTangramSections();

        Boot.Tap(view, "OnBackClicked");
        Host.Run(1);

        Assert.Null(Boot.Shown<SectionSelectView>(UIType.SectionSelectView));
        HomeView home = Boot.Shown<HomeView>(UIType.HomeView);
        Assert.NotNull(home);
        // The game list fills in after Home returns, so the Tangram item may need a few frames to
        // exist and turn active.
        Assert.True(Host.RunUntil(() => Boot.GameItem(home, GameType.TANGRAM) != null && Boot.GameItem(home, GameType.TANGRAM).activeSelf, 5));
    }

    [Fact]
    public void ContinueOnHomePlaysTheLastLevelLeft()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Play(home, GameType.TANGRAM);
        // After the first level the player goes Home, which leaves index 1 as the next level. The
        // continue strip names it 1-based, as "Novice - 2".
        Boot.Tap(Boot.Next(), "btnHome");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Home" && Boot.Shown<HomeView>(UIType.HomeView) != null, 10));
        Host.Run(1);
        home = Boot.Shown<HomeView>(UIType.HomeView);
        Assert.True(home.lastPlayOnHome.gameObject.activeSelf);
        Assert.Equal("Novice - 2", home.lastPlayOnHome.txtLevel.text);
        // Only the last game played carries the last-play marker, so Blocks must not show it.
        Assert.True(Boot.GameItem(home, GameType.TANGRAM).transform.Find("contUnlock/imgLastPlay").gameObject.activeSelf);
        Assert.False(Boot.GameItem(home, GameType.BLOCKS).transform.Find("contUnlock/imgLastPlay").gameObject.activeSelf);

        Boot.Tap(home.lastPlayOnHome, "OnLastPlayContinueClick");

        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TangramLevelLoader", 10));
        Assert.Equal(1, LevelManager.currentLevel);
        // Continue loads that level once, with a single GameContext, just as a section tap does.
        Assert.Single(Boot.Stack().FindAll(c => c is GameContext));
    }

    [Fact]
    public void TheGiftButtonOpensTheSlotAndThenCountsDown()
    {
        HomeView home = Boot.ToHome(dataPath);
        GameObject countdown = Boot.Field<GameObject>(home, "txtTimeObject");
        // The countdown stays hidden until the gift button has been used.
        Assert.False(countdown.activeSelf);

        Boot.Tap(home, "OnBtnTimeRewardClicked");
        Host.Run(1.5f);

        Assert.NotNull(Boot.Shown<SlotView>(UIType.SlotView));
        Assert.True(countdown.activeSelf);
        // After 1.5 seconds the countdown runs down from four hours, so the prefix fits any second
        // from 03:59:50 to 03:59:59.
        Assert.StartsWith("03:59:5", Boot.Field<Text>(home, "txtTimeReward").text);
    }

    [Fact]
    public void SettingTogglesChangeAndKeepTheirSettings()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.Tap(home, "OnBtnSettingClicked");
        SettingView setting = Boot.Shown<SettingView>(UIType.SettingView);
        // Sound starts switched on for a new player.
        Assert.True(Boot.Field<Toggle>(setting, "toggleSound").isOn);

        Boot.Field<Toggle>(setting, "toggleSound").isOn = false;
        Boot.Field<Toggle>(setting, "toggleNotification").isOn = false;
        Boot.Field<Toggle>(setting, "toggleNightMode").isOn = true;
        Boot.Tap(setting, "OnBtnBackClicked");
        Assert.Null(Boot.Shown<SettingView>(UIType.SettingView));

        // A second boot on the same data path reloads the saved settings. Mute and night mode then
        // hold globally, and each toggle opens in its saved state.
        home = Boot.ToHome(dataPath);
        Assert.True(AudioManager.IsMuted);
        Assert.True(SkinManager.isNightMode());
        Boot.Tap(home, "OnBtnSettingClicked");
        setting = Boot.Shown<SettingView>(UIType.SettingView);
        Assert.False(Boot.Field<Toggle>(setting, "toggleSound").isOn);
        Assert.False(Boot.Field<Toggle>(setting, "toggleNotification").isOn);
        Assert.True(Boot.Field<Toggle>(setting, "toggleNightMode").isOn);
    }

    [Fact]
    public void TheSettingButtonsReachRateMailPageShareAndClipboard()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.Tap(home, "OnBtnSettingClicked");
        SettingView setting = Boot.Shown<SettingView>(UIType.SettingView);
        // Clearing the log leaves only the lines these five taps write.
        Host.Log.Clear();

        foreach (string button in new[] { "OnBtnRateusClicked", "OnBtnSendFeedbackClicked", "OnLikeFacebookFanPageClicked", "OnBtnInviteFriendClicked", "OnBtnCopyClicked" })
            Boot.Tap(setting, button);

        Assert.True(GameData.IsRateus);
        Assert.Contains("Application.OpenURL: " + LocalGlobalSetting.RATEUS_URL, Host.Log);
        // The feedback mail only has to match up to its subject prefix, because the version text
        // follows it.
        Assert.Contains(Host.Log, l => l.StartsWith("Application.OpenURL: mailto:pb_support@studio.example?subject=PuzzleBox%20V"));
        Assert.Contains("Application.OpenURL: " + LocalGlobalSetting.FACEBOOK_URL, Host.Log);
        Assert.Contains(Host.Log, l => l.StartsWith("ShareNative: "));
        // Sharing writes share.png under the persistent data path before the native share call.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "share.png")));
        // The copy button puts the device's unique identifier on the clipboard.
        Assert.Contains("Set Text At AndroidBoard: " + SystemInfo.deviceUniqueIdentifier, Host.Log);
    }

    [Fact]
    public void TheHiddenSequenceOpensTestInfoWithItsLogSwitch()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.Tap(home, "OnBtnSettingClicked");
        SettingView setting = Boot.Shown<SettingView>(UIType.SettingView);
        bool logOn = LogUtil.isLogOn;

        // The taps 0,0,2,2,1,1,3 are one short of the sequence, so no test view may open yet. The
        // eighth tap, test3, completes it.
        foreach (int tap in new[] { 0, 0, 2, 2, 1, 1, 3 }) Boot.Tap(setting, "test" + tap);
        Assert.Null(Boot.Shown<TestInfoView>(UIType.TestInfoView));
        Boot.Tap(setting, "test3");

        TestInfoView info = Boot.Shown<TestInfoView>(UIType.TestInfoView);
        Assert.NotNull(info);
        // The level version text starts with "L-".
        Assert.StartsWith("L-", Boot.Field<Text>(info, "levelVersion").text);
        Boot.Field<Toggle>(info, "log").isOn = !logOn;
        Assert.Equal(!logOn, LogUtil.isLogOn);
        // LogUtil.isLogOn is static and outlives the test, so it is set back for later tests.
        LogUtil.isLogOn = logOn;
    }

    [Fact]
    public void TheHonorButtonOpensTheTiersAndEachGamesProgress()
    {
        HomeView home = Boot.ToHome(dataPath);
        HonorButton button = home.GetComponentInChildren<HonorButton>();
        // The game's own completions stand for the levels played.
        for (int i = 0; i < 3; i++) Boot.CompleteLevel(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 0), i);

        Boot.Tap(button, "honorBtn");
        Host.Run(0.5f);

        HonorView view = Boot.Shown<HonorView>(UIType.HonorView);
        // The honor list holds one row per honor level plus 4 other children. Tier rows begin at
        // child 2, which is the current tier with colored icon 0. Child 3 is the next tier with
        // gray icon 1.
        Assert.Equal(HonorManager.getHonorLevels().Count + 4, view.honorItemsContent.transform.childCount);
        HonorItem current = view.honorItemsContent.transform.GetChild(2).GetComponent<HonorItem>();
        Assert.True(current.currentLevelPanel.activeSelf);
        Assert.Same(view.honorIcons[0], current.honorIcon.sprite);
        Assert.Same(view.honorGrayIcons[1], view.honorItemsContent.transform.GetChild(3).GetComponent<HonorItem>().honorIcon.sprite);
        // Without server data the share of players passed shows as 0%.
        Assert.Contains(">0%<", view.honorDes.text); // no share of players passed: only the server knows it
        Assert.Equal(GameConfig.GetGames().Count, view.gamesProgressInfoContent.transform.childCount);
        GameProgressInfo tangram = Array.Find(view.gamesProgressInfoContent.GetComponentsInChildren<GameProgressInfo>(), p => p.gameType == GameType.TANGRAM);
        // Tangram reports one of its two sections and three of its six levels done. Its first cup
        // is colored and the second still gray.
        Assert.Equal("1 / 2", tangram.sectionDes.text);
        Assert.Equal("3/6", tangram.levelProgressDes.text);
        SectionCupItem[] cups = tangram.sectionsCupContent.GetComponentsInChildren<SectionCupItem>();
        Assert.Same(cups[0].cupIcon, cups[0].cup.sprite);
        Assert.Same(cups[1].cupGray, cups[1].cup.sprite);

        Boot.Tap(view, "UIPopSelf");
        Host.Run(0.5f);
        Assert.Null(Boot.Shown<HonorView>(UIType.HonorView));
    }
}
