/*
 * Keeps one player's lasting progress (player stats, level completion, game unlocks, new-player
 * reward times, the half-price window and the last games played) in a singleton that is created on
 * first use and saved as JSON under one HPrefs key. Next to it sit many small static flags and
 * counters, each under its own HPrefs key and read fresh on every access. Instance loads or
 * creates the object, and Initialize must then be called once with server data: it wires change
 * handlers, gives new players their starting coins, caps the level, unlocks games and saves. After
 * that, changes are saved by direct Save calls, by player value changes and by the changed event
 * that Initialize subscribes. Level-ups go back through OnLevelUp to grant coins and unlock games,
 * and each unlock goes to OnUnlocakNewGame, which queues a UI notice or sends it at once.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Pelvavik;
using Newtonsoft.Json;
using UnityEngine;

public class GameData
{
    /// <summary>
    /// Private but marked with JsonProperty, so it is still written to the saved JSON; other code
    /// reaches it through GetPlayerData.
    /// </summary>
    [JsonProperty("player")]
    private PlayerData mPlayerData;
    [JsonProperty("level")]
    public GameLevelData mGameLevelData;
    [JsonProperty("unlocks")]
    public GameUnlockData mGameUnlockData;
    
    /// <summary>
    /// Number of new-player rewards claimed so far; GetNewPlayerRewardsIndex also uses it as the
    /// index of the next reward.
    /// </summary>
    [JsonProperty("newPlayerRewardsTimes")]
    public int mNewPlayerRewardsTimes;
    [JsonProperty("lastNewPlayerRewardTime")]
    public DateTime mLastGetNewPlayerRewardTime;
    [JsonProperty("firstGetNewPlayerRewardTime")]
    public DateTime mFirstGetNewPlayerRewardTime;
    /// <summary>
    /// End of the half-price hint window; the window is active only while this is later than
    /// DateTime.Now, so the default value means it has never been active.
    /// </summary>
    [JsonProperty("halfOffOverTime")]
    public DateTime mHalfOffOverTime;

    /// <summary>
    /// Set by Initialize; it is private and has no JsonProperty, so it is not part of the saved
    /// JSON.
    /// </summary>
    private ServerData mServerData;

    /// <summary>
    /// Builds an empty state and hooks OnLevelUp into the player data so that level-ups grant
    /// rewards; the permanent unlock set gets an empty key, unlike the temporary sets below, which
    /// carry their own storage keys.
    /// </summary>
    private GameData()
    {
        mPlayerData = new PlayerData();
        mGameLevelData = new GameLevelData();
        mGameUnlockData = new GameUnlockData(string.Empty, true);
        mPlayerData.OnLevelUp = OnLevelUp;
    }

    [JsonIgnore]
    private PlayerActiveData _playerActiveData;
    [JsonIgnore]
    public PlayerActiveData PlayerActiveData
    {
        get
        {
            // Loaded lazily from its own HPrefs key, apart from the main JSON; a new object is
            // used when nothing is stored, and that object is not written back here.
            if (_playerActiveData == null)
            {
                _playerActiveData = HPrefs.GetValue<PlayerActiveData>("PUZZLEBOX_PLAYER_ACTIVEDATA");
                if (_playerActiveData == null)
                {
                    _playerActiveData = new PlayerActiveData();
                }
            }
            return _playerActiveData;
        }
    }
    #region 临时数据
    /// <summary>
    /// The temporary data below is marked JsonIgnore, so it never enters the main JSON; the two
    /// temporary unlock sets load themselves in Initialize through ReadUnlockData.
    /// </summary>
    [JsonIgnore]
    public GameEnterLevelRecordData mGameEnterLevelData = new GameEnterLevelRecordData();
    [JsonIgnore]
    public GameLevelData mTempLevelData = new GameLevelData();
    [JsonIgnore]
    public GameUnlockData mTempUnlockData = new GameUnlockData("KEY_GAME_TEMP_UNLOCK_GAME_DATA", true);
    [JsonIgnore]
    public GameUnlockData mTempUnlockSectionData = new GameUnlockData("KEY_GAME_TEMP_UNLOCK_SECTION_DATA", false);
    public static GameEnterLevelRecordData GetGameEnterLevelData()
    {
        return Instance.mGameEnterLevelData;
    }
    [JsonIgnore]
    public static int GamePlayTime
    {
        // Static and stored straight in HPrefs, so each get reads storage and each set writes it.
        get { return HPrefs.GetValue<int>("PUZZLEBOX_GAMEDATA_PLAYTIME"); }
        set { HPrefs.SetValue("PUZZLEBOX_GAMEDATA_PLAYTIME", value); }
    }

    [JsonIgnore]
    public static DateTime TodayOnlineMoment
    {
        get { return HPrefs.GetValue("PUZZLEBOX_TODAY_ONLINEMOMENT", default(DateTime)); }
        set { HPrefs.SetValue("PUZZLEBOX_TODAY_ONLINEMOMENT", value); }
    }
    [JsonIgnore]
    public static int TodayOnlineTime
    {
        get { return HPrefs.GetValue<int>("PUZZLEBOX_TODAY_ONLINETIME"); }
        set { HPrefs.SetValue("PUZZLEBOX_TODAY_ONLINETIME", value); }
    }
    [JsonIgnore]
    public static DateTime LastGotReward
    {
        get
        {
            // Any exception while reading makes this return default(DateTime), so an unreadable
            // stored value reads as the earliest possible date.
            try
            {
                var time = HPrefs.GetValue<DateTime>("PUZZLEBOX_LAST_GOT_TIMEREWARD");
                return time;
            }
            catch (Exception)
            {
                return default(DateTime);
            }
        }
        set { HPrefs.SetValue("PUZZLEBOX_LAST_GOT_TIMEREWARD", value); }
    }
    /// <summary>
    /// Kept only in memory, so it starts at 0 again on each process start.
    /// </summary>
    private static int singleGamePlayTime = 0;
    public static int SingleGamePlayTime
    {
        get { return singleGamePlayTime; }
        set { singleGamePlayTime = value; }
    }
    /// <summary>
    /// True only when Instance had no stored data and created a fresh object; Initialize uses it to
    /// apply starting coins, and it is never saved.
    /// </summary>
    [JsonIgnore]
    public bool NewPlayer = false;
    #endregion

    #region 评分标志
    public static bool IsRateus
    {
        // Flags are stored as int 1 or 0; any stored value other than 1, including a key never
        // set, reads as false.
        get { return HPrefs.GetValue<int>("PUZZLEBOX_RATE_US") == 1; }
        set { HPrefs.SetValue("PUZZLEBOX_RATE_US", !value ? 0 : 1); }
    }
    #endregion

    #region 充值标志
    public static bool IsRechargeUser
    {
        get { return HPrefs.GetValue<int>("PUZZLEBOX_IS_RECHARGE_USER") == 1; }
        set { HPrefs.SetValue("PUZZLEBOX_IS_RECHARGE_USER", !value ? 0 : 1); }
    }

    public static bool IsCoinTipUser
    {
        get { return HPrefs.GetValue<int>("PUZZLEBOX_IS_COINTIP_USER") == 1; }
        set { HPrefs.SetValue("PUZZLEBOX_IS_COINTIP_USER", !value ? 0 : 1); }
    }
    #endregion
    #region 数据初始化 Instance
    private static GameData _instance;
    /// <summary>
    /// On first access it loads the JSON, creates it when missing, and checks the loaded data for
    /// plausibility; if anything throws, the error is logged and _instance stays null, so the next
    /// access tries again.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                try
                {
                    var data = HPrefs.GetValue<string>("PUZZLEBOX_GAMEDATA");
                    if (string.IsNullOrEmpty(data))
                    {
                        // With no stored data, the fresh object is saved at once so that the next
                        // launch loads it instead of being treated as new again.
                        _instance = new GameData();
                        _instance.NewPlayer = true;
                        data = JsonHelper.SerializeObject(_instance);
                        HPrefs.SetValue("PUZZLEBOX_GAMEDATA", data);
                    }
                    else
                    {
                        _instance = JsonHelper.DeserializeObject<GameData>(data);
                        var error = string.Empty;
                        if (_instance == null)
                        {
                            error = "///GameData reload过程，有可能数据格式不对,升级？" + data;
                            // A blob that deserializes to null is replaced by a fresh object, and
                            // because NewPlayer is set to false below, Initialize will not apply
                            // starting coins to it.
                            _instance = new GameData();
                        }
                        if (_instance.mGameLevelData == null)
                        {
                            error = "///GameData reload gameLevelData failured 1 " + data;
                        }
                        else if (_instance.mPlayerData != null &&
                                 (_instance.mPlayerData.Exp > 0 || _instance.mPlayerData.Level > 0))
                        {
                            if (_instance.mGameLevelData != null && _instance.mGameLevelData.GelAllCompletedLevels() <= 0)
                            {
                                error = "///GameData reload gameLevelData failured 2 " + data;
                            }
                        }
                        _instance.NewPlayer = false;
                        // Reporting has its own try, so a failure while logging or reporting
                        // cannot throw away the instance that was just loaded.
                        try
                        {
                            if (!string.IsNullOrEmpty(error))
                            {
                                LogUtil.LogError(error);
                                ReportError.Report(error);
                            }
                        }
                        catch (Exception e)
                        {
                            LogUtil.LogError(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.LogError("解析进度缓存数据失败！！！！" + e);
                }
            }
            return _instance;
        }
    }
    private event Action<GameData> OnGameDataChangedEvent;

    /// <summary>
    /// Call once, after Instance: each call adds the handlers again. Handlers are subscribed before
    /// the unlock loop so that unlock events raised there reach OnUnlocakNewGame, and Save runs in
    /// finally even if a step fails.
    /// </summary>
    public void Initialize(ServerData serverData)
    {
        try
        {
            mServerData = serverData;
            mPlayerData.OnValueChanged += OnPlayerValueChanged;
            mGameUnlockData.OnUnLockGames += OnUnlocakNewGame;
            if (NewPlayer)
            {
                mPlayerData.SetDefaultValue(0, 0, serverData.global.initialCoin);
            }
            // The maximum level comes from the server level table, so PlayerData can cap
            // level-ups.
            mPlayerData.SetMaxLevel(serverData.userLevel.GetMaxlevel());
            // All games unlocked at or below the current level are unlocked again on every start,
            // so unlocks added to the server table later still reach existing players.
            List<string> unlocks = serverData.gameUnclock.GetLessEqualLevelGames(mPlayerData.Level);
            foreach (var unlock in unlocks)
            {
                mGameUnlockData.DoUnlockGame(unlock, enUnlockGameType.levelup,false);
            }
            GetTempGameUnlockData().ReadUnlockData();
            GetTempSectionUnlockData().ReadUnlockData();
        }
        catch (Exception e)
        {
            LogUtil.LogError("GameData Initialize:" + e);
        }
        finally
        {
            Save();
        }
        // Subscribed after the try, so the changed event raised by SetLevelCompleted and the
        // SetLast* methods saves through GameData_OnGameDataChangedEvent from here on.
        _instance.OnGameDataChangedEvent += GameData_OnGameDataChangedEvent;
    }
    /// <summary>
    /// Every player value change, such as coins or exp, writes the whole blob.
    /// </summary>
    private void OnPlayerValueChanged(PlayerData playerData)
    {
        Save();
    }
    #endregion

    #region get
    public static PlayerData GetPlayerData()
    {
        return Instance.mPlayerData;
    }
    public static PlayerActiveData GetPlayerActiveData()
    {
        return Instance.PlayerActiveData;
    }
    public static GameLevelData GetGameLevelData()
    {
        return Instance.mGameLevelData;
    }
    public static GameUnlockData GetGameUnLockData()
    {
        return Instance.mGameUnlockData;
    }
    public static GameUnlockData GetTempGameUnlockData()
    {
        return Instance.mTempUnlockData;
    }
    public static GameUnlockData GetTempSectionUnlockData()
    {
        return Instance.mTempUnlockSectionData;
    }
    public static GameLevelData GetTempGameLevelData()
    {
        return Instance.mTempLevelData;
    }
    #endregion

    #region save

    /// <summary>
    /// Writes the singleton Instance rather than this, under the same key Instance reads, so only
    /// the JsonProperty members and other serialized fields last across launches.
    /// </summary>
    private void Save()
    {
        HPrefs.SetValue("PUZZLEBOX_GAMEDATA", Instance);
    }
    private void GameData_OnGameDataChangedEvent(GameData obj)
    {
        Instance.Save();
    }
    #endregion

    #region event
    /// <summary>
    /// The coin reward is looked up by the new level, and every game at or below that level is
    /// passed for unlocking; this reads the ServerConfig singleton, not mServerData.
    /// </summary>
    private void OnLevelUp(int preLevel, int level)
    {
        int coinreward = MonoSingleton<ServerConfig>.GetInstance().ServerData.userLevel.GetLevelUpCoin(level);
        mPlayerData.AddCoin(coinreward, enCoinChangeType.levelup, false, 0f);
        List<string> unlocks = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetLessEqualLevelGames(level);
        mGameUnlockData.DoUnlockGames(unlocks, enUnlockGameType.levelup);
        Umeng.GA.SetUserLevel(level);
    }
    /// <summary>
    /// 新游戏添加  删除重复
    /// </summary>
    /// <param name="_enUnlockGameType"></param>
    /// <param name="game"></param>
    private void OnUnlocakNewGame(enUnlockGameType _enUnlockGameType, string game)
    {
        LogUtil.LogError("解锁新游戏:" + _enUnlockGameType + "  " + game);
        Save();
        if (Instance.mTempUnlockData.RemoveUnlockGame(game))
        {
            LogUtil.LogError("删除临时解锁游戏:" + game);
        }

        // During a game, or on any screen other than home or the unlock screen, the notice is
        // queued for later; for example, on the home screen outside a game it is sent at once as a
        // UI event.
        if (PelvavikSceneManager.IsGame() ||
            (ContextManager.Instance.IsTargetContext(new HomeContext()) == false &&
            ContextManager.Instance.IsTargetContext(new UnLockGameContext(false)) == false))
        {
            UIQueueTempData.AddUnlockGame(game);
        }
        else
        {
            HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_UnLockNewGame,
                new stUIEventParams() { str_gameType = game });
        }

        // The "from" parameter holds the game id and "method" holds the unlock type name.
        PbAnalytics.LogAppEvent(enFirebase.UnlockNewGame, new Dictionary<string, object>()
            {
                {"from", game},
                {"method", _enUnlockGameType.ToString()}
            }
        );
    }
    #endregion
    #region 关卡完成情况记录
    /// <summary>
    /// Everything after the level data call runs only when it returns true. Exp comes from the
    /// difficulty of LevelManager's current section, not from sectionId. If the exp step throws
    /// after result became true, finally still raises the changed event and so saves.
    /// </summary>
    public static bool SetLevelCompleted(GameType gameType, int sectionId, int levelId)
    {
        LogUtil.Log(string.Format("SetLevelCompleted :{0}-{1}-{2}", gameType.ToString(), sectionId, levelId));
        bool result = false;
        try
        {
            result = Instance.mGameLevelData.SetLevelCompleted(gameType,sectionId, levelId);
            if (result)
            {
                Instance.PlayerActiveData.UpdateLevelsHistory();
                //增加经验
                var exp = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameExperience.GetExp(LevelManager.getCurrentSection().difficulty);
                GetPlayerData().AddExp(exp, enXpChangeType.level_complete);
            }
        }
        catch (Exception e)
        {
            var error = string.Format("SetLevelCompleted failured:{0}-{1}-{2}-{3}", gameType, sectionId, levelId, e);
            LogUtil.LogError(error);
            ReportError.Report(error);
        }
        finally
        {
            LogUtil.Log(string.Format("SetLevelCompleted :{0}-{1}-{2}-{3}", gameType.ToString(), sectionId, levelId, result));
            if (result)
                Instance.OnGameDataChangedEvent(Instance);
        }
        return result;
    }
    public static int GetCompletedSectionCount(GameType gameType, int sectionId)
    {
        return Instance.mGameLevelData.GetSectionCompletedCount(gameType, sectionId);
    }
    /// <summary>
    /// Counts sections whose completed-level count equals the configured level count; for example,
    /// with 30 levels, 30 completed adds 1 and 29 adds 0. Sections missing from GameConfig are
    /// skipped.
    /// </summary>
    public static int GetAllCompletedSectionCount(GameType gameType)
    {
        List<GameSectionsData> levels = Instance.mGameLevelData.mLevelProgress.FindAll(s => s.eGameType == gameType);
        int count = 0;
        foreach (GameSectionsData sections in levels)
        {
            foreach (var section in sections.gameSections)
            {
                if (GameConfig.GetSection(gameType, section.Id) != null)
                    count += section.GetCompletedLevelCount() !=
                             GameConfig.GetLevelsCount(gameType, section.Id)
                                 ? 0
                                 : 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums completed levels over sections that GameConfig still knows, so progress in removed
    /// sections does not count.
    /// </summary>
    public static int GetAllCompletedLevelsCount(GameType gameType)
    {
        List<GameSectionsData> levels = Instance.mGameLevelData.mLevelProgress.FindAll(s => s.eGameType == gameType);
        int count = 0;
        foreach (GameSectionsData sections in levels)
        {
            foreach (var section in sections.gameSections)
            {
                if (GameConfig.GetSection(gameType, section.Id) != null)
                    count += section.GetCompletedLevelCount();
            }
        }
        return count;
    }

    public static int GelAllCompletedLevels()
    {
        return Instance.mGameLevelData.GelAllCompletedLevels();
    }

    /// <summary>
    /// The two guide-level checks do not use gameType, so either of them can force the guide for
    /// any game.
    /// </summary>
    public static bool IsForceNewbieGuide(GameType gameType)
    {
        return GetAllCompletedLevelsCount(gameType) <= 0 || NumberLinkLevelManager.IsForceGuideLevel() || DotLineLevelManager.IsForceGuideLevel();
    }

    /// <summary>
    /// 记录最近玩过的游戏
    /// </summary>
    /// <param name="gameType"></param>
    public static void SetLastPlayGame(GameType gameType)
    {
        // The changed event, and so a save, fires only when the value really changes.
        var isChanged = Instance.mLastPaly != gameType;
        Instance.mLastPaly = gameType;
        if (isChanged)
            Instance.OnGameDataChangedEvent(Instance);
    }
    public static GameType GetLastPlayGame()
    {
        return Instance.mLastPaly;
    }
    #endregion

    #region 新手红包
    public static DateTime GetLastGetNewPlayerRewardsTime()
    {
        return Instance.mLastGetNewPlayerRewardTime;
    }
    public static DateTime GetFirstGetNewPlayerRewardsTime()
    {
        return Instance.mFirstGetNewPlayerRewardTime;
    }
    /// <summary>
    /// A repeated identical timestamp is ignored. The first claim also sets the first time; if
    /// later claims find no first time, it is back-filled, so with 3 prior claims it becomes
    /// dateTime minus 3 days. Each accepted call adds one and saves.
    /// </summary>
    public static void SetLastGetNewPlayerRewardsTime(DateTime dateTime)
    {
        if (Instance.mLastGetNewPlayerRewardTime == dateTime)
        {
            return;
        }
        Instance.mLastGetNewPlayerRewardTime = dateTime;
        if (Instance.mNewPlayerRewardsTimes == 0)
        {
            Instance.mFirstGetNewPlayerRewardTime = dateTime;
        }
        else if (Instance.mFirstGetNewPlayerRewardTime == default(DateTime))
        {
            Instance.mFirstGetNewPlayerRewardTime = dateTime.AddDays(-GetNewPlayerRewardsTimes());
        }
        Instance.mNewPlayerRewardsTimes++;
        Instance.Save();
    }
    /// <summary>
    /// Sets both times to one day before now and does not save; the values last only after the next
    /// Save.
    /// </summary>
    public static void ResetGetNewPlayerRewardsTimes()
    {
        Instance.mNewPlayerRewardsTimes = 0;
        Instance.mFirstGetNewPlayerRewardTime = DateTime.Now.AddDays(-1);
        Instance.mLastGetNewPlayerRewardTime = DateTime.Now.AddDays(-1);
    }
    public static int GetNewPlayerRewardsTimes()
    {
        return Instance.mNewPlayerRewardsTimes;
    }
    /// <summary>
    /// Equal to the number of claims, so the first reward has index 0.
    /// </summary>
    public static int GetNewPlayerRewardsIndex()
    {
        return GetNewPlayerRewardsTimes();
    }
    #endregion

    #region 半价时间
    public static bool IsInHalfOffTime()
    {
        return (Instance.mHalfOffOverTime - DateTime.Now).TotalSeconds > 0;
    }
    public static DateTime GetHalfOffOverTime()
    {
        return Instance.mHalfOffOverTime;
    }
    /// <summary>
    /// An active window is extended, otherwise a new one starts now: with 10 minutes left, adding
    /// 3600 gives 70 minutes, and after expiry it gives 60 minutes from now. The event carries the
    /// old and the new end time.
    /// </summary>
    public static void AddHalfOverTime(double seconds)
    {
        var preDateTime = Instance.mHalfOffOverTime;
        if (IsInHalfOffTime())
            Instance.mHalfOffOverTime = Instance.mHalfOffOverTime.AddSeconds(seconds);
        else
            Instance.mHalfOffOverTime = DateTime.Now.AddSeconds(seconds);
        Instance.Save();
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_HalfOverTime_Changed, new stUIEventParams() { dateTime_param1 = preDateTime, dateTime_param2 = GetHalfOffOverTime() });
    }
    /// <summary>
    /// 获取当前帮助用掉的金币
    /// 如半价时间按半价计算
    /// </summary>
    /// <returns></returns>
    public static int GetHintCoin()
    {
        var payCoin = MonoSingleton<ServerConfig>.GetInstance().ServerData.global.hintCost;
        if (IsInHalfOffTime())
        {
            return Mathf.RoundToInt(payCoin * 0.5f);
        }
        else
            return payCoin;
    }
    /// <summary>
    /// Returns false without changing anything when coins are short; otherwise it subtracts through
    /// AddCoin with a negative amount, tags the change type by the half-price state and marks the
    /// player as a coin-hint user.
    /// </summary>
    public static bool DoCoinHint()
    {
        int payCoin = GetHintCoin();
        if (GetPlayerData().Coin >= payCoin)
        {
            GetPlayerData().AddCoin(-payCoin, !IsInHalfOffTime() ? enCoinChangeType.hint : enCoinChangeType.hint_halfoff, true, 0f);
            IsCoinTipUser = true;
            return true;
        }
        return false;
    }

    #endregion

    #region 奖励添加
    /// <summary>
    /// SplitReward parses the type and amount from str. Coin and xp double when isDouble is set;
    /// halfOff ignores the amount and adds one hour, or two when doubled; oneMore adds coins that
    /// are never doubled. The callback runs only on success and gets the undoubled amount.
    /// </summary>
    public static bool DoAddRewardByStr(string str, enCoinChangeType enCoinChangeType,
        enXpChangeType enXpChangeType, bool needEvent = true, float eventDelay = 0,
        Action<string, string, int> successCallback = null, bool isDouble = false)
    {
        var regex = new Regex("[a-zA-Z]+");
        var match = regex.Match(str);
        bool isSuccess = false;
        var rewardtype = string.Empty;
        var rewardNum = -1;
        if (CoreExtension.SplitReward(str, out rewardtype, out rewardNum))
        {
            switch (rewardtype)
            {
                case "coin":
                    GetPlayerData().AddCoin(isDouble ? rewardNum * 2 : rewardNum, enCoinChangeType, needEvent, eventDelay);
                    isSuccess = true;
                    break;
                case "xp":
                    GetPlayerData().AddExp(isDouble ? rewardNum * 2 : rewardNum, enXpChangeType);
                    isSuccess = true;
                    break;
                case "halfOff":
                    AddHalfOverTime(isDouble ? 2 * 3600 : 3600);
                    isSuccess = true;
                    break;
                case "oneMore":
                    GetPlayerData().AddCoin(rewardNum, enCoinChangeType, needEvent, eventDelay);
                    isSuccess = true;
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + rewardtype);
                    isSuccess = false;
                    break;
            }
        }
        else
        {
            LogUtil.LogError("UnKnown rewards:" + str);
            isSuccess = false;
        }
        if (isSuccess && successCallback != null)
            successCallback(str, rewardtype, rewardNum);
        return isSuccess;
    }
    #endregion

    #region 去广告先关
    /// <summary>
    /// Any stored value other than zero counts as bought.
    /// </summary>
    public static bool HasBoughtNoAd()
    {
        var count = HPrefs.GetValue<int>("PUZZLEBOX_NO_AD_BOUGHT");
        return count != 0;
    }

    /// <summary>
    /// The banner is removed at once, so the purchase takes effect without waiting for a restart.
    /// </summary>
    public static void SetNoAdHasBought()
    {
        HPrefs.SetValue("PUZZLEBOX_NO_AD_BOUGHT", 1);
        AdsManager.Instance.removeBanner();
    }

    #endregion


    #region 视频剩余次数相关
    public static int GetVideoADDay()
    {
        return HPrefs.GetValue<int>("PUZZLEBOX_VIDEO_AD_DAY");
    }

    public static void SetVideoADDay(int day)
    {
        HPrefs.SetValue("PUZZLEBOX_VIDEO_AD_DAY", day);
    }

    /// <summary>
    /// The day number is the count of whole days from 1970-01-01 to local DateTime.Now. On a new
    /// day the counters reset and the full server quota is returned. On the same day an old-style
    /// stored count above 0 is moved into the watch count and returned. Otherwise it returns quota
    /// minus watched (quota 5 with 2 watched gives 3), with no clamping. A stored day later than
    /// today returns 0.
    /// </summary>
    public static int GetVideoADCountForToday()
    {
        var zeroTime = new DateTime(1970, 1, 1);
        var span = DateTime.Now - zeroTime;
        int today = GetVideoADDay();
        if (span.Days > today)
        {
            SetVideoADDay(span.Days);
            SetVideoADWatchCount(0);
            SeVideoADCount(0);
            var count = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoTimes;
            return count;
        }
        else if (span.Days == today)
        {
            var count = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoTimes;
            var aldCount = GetVideoADCount();
            if (aldCount > 0)
            {
                SeVideoADCount(0);
                SetVideoADWatchCount(count - aldCount);
                return aldCount;
            }
            else
            {
                var viedoCount1 = count - GetVideoADWatchCount();
                return viedoCount1;
            }
        }
        return 0;
    }
    [Obsolete]
    public static void SeVideoADCount(int count)
    {
        HPrefs.SetValue("PUZZLEBOX_VIDEO_AD_COUNT", count);
    }
    [Obsolete]
    public static int GetVideoADCount()
    {
        return HPrefs.GetValue("PUZZLEBOX_VIDEO_AD_COUNT", 0);
    }

    /// <summary>
    /// Records the watch first, then returns what remains for today from GetVideoADCountForToday.
    /// </summary>
    public static int DecreaseVideoADCount()
    {
        IncreaseVideoADWatchCount();
        return GetVideoADCountForToday();
    }
    #endregion

    #region 数字新手指引
    public static bool IsNumberGuideLevelDone(int level)
    {
        // The key is the prefix plus the level number, so each guide level has its own flag.
        return HPrefs.GetValue<int>("PUZZLEBOX_NUMBER_GUIDE_LEVEL" + level) != 0;
    }

    public static void SetNumberGuideLevelDone(int level)
    {
        HPrefs.SetValue("PUZZLEBOX_NUMBER_GUIDE_LEVEL" + level, 1);
    }
    #endregion

    #region 视频广告观看数量
    public static void SetVideoADWatchCount(int count)
    {
        HPrefs.SetValue("PUZZLEBOX_VIDEO_AD_WATCH_COUNT", count);
    }

    public static int GetVideoADWatchCount()
    {
        return HPrefs.GetValue<int>("PUZZLEBOX_VIDEO_AD_WATCH_COUNT", 0);
    }

    public static void IncreaseVideoADWatchCount()
    {
        int count = GetVideoADWatchCount();
        count++;
        SetVideoADWatchCount(count);
    }
    #endregion

    #region dotline新手指引
    public static int GetDotLineGuideLevel(int mode)
    {
        // -1 means no guide level has been stored for that mode.
        return HPrefs.GetValue<int>("KEY_DOTLINE_GUIDE_LEVEL_MODE" + mode, -1);
    }

    public static void SetDotLineGuideLevel(int mode, int level)
    {
        HPrefs.SetValue("KEY_DOTLINE_GUIDE_LEVEL_MODE" + mode, level);
    }

    public static bool IsDotLineGuideLevelDone(int mode)
    {
        return HPrefs.GetValue<int>("KEY_DOTLINE_GUIDE_LEVEL_DONE" + mode) != 0;
    }

    public static void SetDotLineGuideLevelDone(int mode)
    {
        HPrefs.SetValue("KEY_DOTLINE_GUIDE_LEVEL_DONE" + mode, 1);
    }
    #endregion

    #region new game red dot
    public static bool IsNewGameShown(GameType gameType)
    {
        // The key adds the enum's string form, so renaming a GameType member changes which flag is
        // read.
        return HPrefs.GetValue<int>("PUZZLEBOX_NEW_GAME_SHOWN" + gameType) != 0;
    }

    public static void SetNewGameShown(GameType gameType)
    {
        HPrefs.SetValue("PUZZLEBOX_NEW_GAME_SHOWN" + gameType, 1);
    }


    /// <summary>
    /// Swaps both the saved and the temporary progress and the enter log; last-played moves from g2
    /// to g1 only, then everything is saved.
    /// </summary>
    public static void SwapGameData(GameType g1, GameType g2)
    {
        GetGameLevelData().SwapProgress(g1, g2);
        GetTempGameLevelData().SwapProgress(g1, g2);
        GetGameEnterLevelData().SwapEnterLevelLog(g1, g2);

        if (GetLastPlayGame() == g2)
        {
            SetLastPlayGame(g1);
        }

        Instance.Save();
    }

    public static bool IsDelayDialogDisplay()
    {
        return HPrefs.GetValue<int>("KEY_DELAY_DIALOG_DISPLAY") != 0;
    }
    public static void SetDelayDialogDisplay(bool isDelay)
    {
        HPrefs.SetValue("KEY_DELAY_DIALOG_DISPLAY", !isDelay ? 0 : 1);
    }
    #endregion

    #region 小红点

    public static bool IsNeedRedDot(string name)
    {
        // The storage is inverted: 0, or a key never set, means a red dot is needed, so dots show
        // until SetNeedRedDot(name, false) stores 1.
        return HPrefs.GetValue<int>("KEY_NEED_RED_DOT" + name) == 0;
    }
    public static void SetNeedRedDot(string name, bool isNeed)
    {
        HPrefs.SetValue("KEY_NEED_RED_DOT" + name, isNeed ? 0 : 1);
    }

    #endregion

    #region 保存玩到的地方
    public static void SetLastPlaySection(GameType gameType, int sectionId)
    {
        HPrefs.SetValue("KEY_LAST_PLAY_SECTION" + gameType, sectionId);
    }
    public static int GetLastPlaySection(GameType gameType)
    {
        // -1 means nothing recorded; ResetLastPlayLevel writes -1, which reads the same as never
        // set.
        return HPrefs.GetValue<int>("KEY_LAST_PLAY_SECTION" + gameType, -1);
    }

    public static void SetLastPlayLevel(GameType gameType, int level)
    {
        HPrefs.SetValue("KEY_LAST_PLAY_LEVEL" + gameType, level);
    }
    
    public static int GetLastPlayLevel(GameType gameType)
    {
        return HPrefs.GetValue<int>("KEY_LAST_PLAY_LEVEL" + gameType, -1);
    }

    public static void ResetLastPlayLevel(GameType gameType)
    {
        SetLastPlayLevel(gameType, -1);
    }
    #endregion

    #region 最后真实进的那个游戏

    /// <summary>
    /// Both last-play fields are serialized in the main JSON and start as UNKNOW for a fresh state.
    /// </summary>
    [JsonProperty("lastPlay")]
    public GameType mLastPaly = GameType.UNKNOW;
    [JsonProperty("lastRealPlay")]
    public GameType mLastRealPlay = GameType.UNKNOW;
    public static GameType GetLastRealPlayGame()
    {
        return Instance.mLastRealPlay;
    }

    /// <summary>
    /// 记录最近玩过的游戏
    /// </summary>
    /// <param name="gameType"></param>
    public static void SetLastRealPlayGame(GameType gameType)
    {
        // Works like SetLastPlayGame: the changed event and its save fire only when the value
        // differs.
        var isChanged = Instance.mLastRealPlay != gameType;
        Instance.mLastRealPlay = gameType;
        if (isChanged)
            Instance.OnGameDataChangedEvent(Instance);
    }
    #endregion
}
