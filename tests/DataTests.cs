using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The bundled server settings, player data and missions.</summary>
[Collection("Engine")]
public class DataTests : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "h5data-" + Guid.NewGuid().ToString("N"));

    public DataTests()
    {
        Host.Reset(dataPath);
        HUIEventManager.Create();
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    static ServerData LoadServerData()
    {
        ServerData loaded = null;
        ServerConfig.GetInstance().Initialize(false, data => loaded = data, false);
        return loaded;
    }

    [Fact]
    public void BundledServerDataLoadsThroughResourceLoader()
    {
        ServerData data = LoadServerData();

        Assert.Same(data, ServerConfig.GetInstance().GetServerData());
        Assert.Equal(200, data.global.initialCoin);
        Assert.Equal(25, data.global.hintCost);
        Assert.Equal(30, data.userLevel.GetMaxlevel());
        Assert.Equal(new List<string> { "BLOCKS", "TANGRAM", "ONESTROKE" }, data.gameUnclock.GetLessEqualLevelGames(0));
        Assert.Equal(3, data.mission.dailyHint.Target);
        Assert.Equal(7, data.newPlayerReward.GetRewards().Count);
    }

    [Fact]
    public void BundledGamesLoadAndGameConfigListsTheSwitchedOnGames()
    {
        // The calls PatchManager makes when the update ends: ResourceLoader, then ProtobufHelper.
        byte[] bytes = MonoSingleton<ResourceLoader>.Instance.LoadConfig("pb_game");
        var games = ProtobufHelper.DeserializeObject<Pelvavik.ResponseGames>(bytes);
        var config = ScriptableObject.CreateInstance<GlobalGameConfig>();
        JsonUtility.FromJsonOverwrite("{\"gameTypeConfigs\":[{\"gameType\":6,\"isOn\":true},{\"gameType\":2,\"isOn\":true},{\"gameType\":12,\"isOn\":false}]}", config);
        GlobalGameController.Create().Initialize(config);
        Pelvavik.GameConfig.Create().Initialize(games, games, "abcdefgh", "0123456789abcdef", false);

        var listed = Pelvavik.GameConfig.GetGames().ConvertAll(g => g.EGameType);
        Assert.Equal(new List<GameType> { GameType.BLOCKS, GameType.TANGRAM }, listed);
        var sections = Pelvavik.GameConfig.GetSections(GameType.TANGRAM);
        Assert.Equal(new List<string> { "leveldata/tangram_1", "leveldata/tangram_2" },
            sections.ConvertAll(s => PathHelper.GetFileNameWithoutExtensionFromUrl(s.Url)));
        Assert.Equal(6, Pelvavik.GameConfig.GetLevelsCount(GameType.TANGRAM));
    }

    [Fact]
    public void ExperienceRaisesTheLevelByTheServerTable()
    {
        LoadServerData();
        var player = new PlayerData();
        player.SetMaxLevel(30);
        var levelUps = new List<string>();
        player.OnLevelUp = (pre, level) => levelUps.Add(pre + ">" + level);

        // Level 1 needs 20 exp and level 2 another 30: 55 exp reach level 2 with 5 left over.
        player.AddExp(55, enXpChangeType.level_complete);

        Assert.Equal(new List<string> { "0>1", "1>2" }, levelUps);
        Assert.Equal(2, player.Level);
        Assert.Equal(5, player.Exp);
    }

    [Fact]
    public void DailyMissionGoesFromGoNowToClaimableToFinished()
    {
        LoadServerData();
        int rewardEvents = 0;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.TASK_NEW_REWARD, e => rewardEvents++);

        Assert.Equal(0, TaskDataDailyHint.getStatus());
        TaskDataDailyHint.update();
        TaskDataDailyHint.update();
        Assert.Equal(0, TaskDataDailyHint.getStatus());
        TaskDataDailyHint.update();
        Assert.Equal(1, TaskDataDailyHint.getStatus());
        TaskDataDailyHint.claim();
        Assert.Equal(2, TaskDataDailyHint.getStatus());
        Assert.Equal(4, rewardEvents);
    }
}
