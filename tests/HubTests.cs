using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Pelvavik;
using UnityEngine;
using Xunit;

/// <summary>The hub's player data: level completion, section locks, and keeping both across starts.</summary>
[Collection("Engine")]
public class HubTests : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "h9hub-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>
    /// A start of the program on the data folder, with the calls GameLauncher makes once the bundled
    /// games and server data are in. GameData keeps its loaded save in a static that only a new
    /// process clears, so it is cleared here as such a start would find it.
    /// </summary>
    void Start()
    {
        Host.Reset(dataPath);
        typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UIManager.Create();
        ContextManager.Create();
        HUIEventManager.Create();

        var games = ProtobufHelper.DeserializeObject<ResponseGames>(MonoSingleton<ResourceLoader>.Instance.LoadConfig("pb_game"));
        var config = ScriptableObject.CreateInstance<GlobalGameConfig>();
        JsonUtility.FromJsonOverwrite("{\"gameTypeConfigs\":[{\"gameType\":6,\"isOn\":true},{\"gameType\":2,\"isOn\":true}]}", config);
        GlobalGameController.Instance.Initialize(config);
        GameConfig.Instance.Initialize(games, games, "abcdefgh", "0123456789abcdef", false);
        ServerData serverData = null;
        ServerConfig.GetInstance().Initialize(false, data => serverData = data, false);
        GameData.Instance.Initialize(serverData);
    }

    [Fact]
    public void CompletingALevelRecordsItOnceAndPaysExperienceAndLevelUpCoins()
    {
        Start();
        Assert.Equal(200, GameData.GetPlayerData().Coin);
        int sectionId = GameConfig.GetSections(GameType.TANGRAM)[0].Id;

        // A novice level gives 10 exp, and level 1 needs 20 and pays 30 coins.
        Boot.CompleteLevel(GameType.TANGRAM, sectionId, 0);
        Boot.CompleteLevel(GameType.TANGRAM, sectionId, 0);
        Assert.Equal(1, GameData.GetCompletedSectionCount(GameType.TANGRAM, sectionId));
        Assert.Equal(10, GameData.GetPlayerData().Exp);
        Assert.Equal(200, GameData.GetPlayerData().Coin);

        Boot.CompleteLevel(GameType.TANGRAM, sectionId, 1);
        Assert.Equal(2, GameData.GetCompletedSectionCount(GameType.TANGRAM, sectionId));
        Assert.Equal(1, GameData.GetPlayerData().Level);
        Assert.Equal(0, GameData.GetPlayerData().Exp);
        Assert.Equal(230, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void GameLockDataLocksASectionThatNeedsUnlockingAndUnlocksIt()
    {
        Start();
        ResponseSection section = GameConfig.GetSections(GameType.TANGRAM).Find(s => s.NeedUnlock);

        GameLockData.Instance.updateLockState();
        Assert.True(GameLockData.Instance.IsLock(GameType.TANGRAM, section.Id));
        GameLockData.Instance.UnlockSection(GameType.TANGRAM, section.Id);

        Assert.False(GameLockData.Instance.IsLock(GameType.TANGRAM, section.Id));
    }

    [Fact]
    public void TheNextStartReadsWhatTheLastOneSaved()
    {
        Start();
        int sectionId = GameConfig.GetSections(GameType.TANGRAM)[0].Id;
        ResponseSection locked = GameConfig.GetSections(GameType.TANGRAM).Find(s => s.NeedUnlock);
        Boot.CompleteLevel(GameType.TANGRAM, sectionId, 0);
        Boot.CompleteLevel(GameType.TANGRAM, sectionId, 1);
        GameLockData.Instance.updateLockState();
        GameLockData.Instance.UnlockSection(GameType.TANGRAM, locked.Id);

        Start();
        GameLockData.Instance.updateLockState();

        Assert.Equal(2, GameData.GetCompletedSectionCount(GameType.TANGRAM, sectionId));
        Assert.Equal(1, GameData.GetPlayerData().Level);
        Assert.Equal(230, GameData.GetPlayerData().Coin);
        Assert.False(GameLockData.Instance.IsLock(GameType.TANGRAM, locked.Id));
    }
}
