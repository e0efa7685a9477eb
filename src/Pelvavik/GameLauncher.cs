/*
 * Runs the app's startup as a coroutine behind a progress view. It starts a remote config fetch,
 * initializes analytics SDKs and core singletons, and detects a fresh install, version change or
 * test-flag switch. It then loads languages, preloads the home view and hands off to PatchManager.
 * From there control passes through callbacks: onStart sets up game and level configuration and
 * requests server configuration, whose callback onInitDataConfig loads player data, runs upgrade
 * migration, sets up dialogs, notifications, lock state, timers and ads, and moves to the home
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelvavik
{
    public class GameLauncher : BaseMonoSingleton<GameLauncher>
    {
        /// <summary>
        /// iv and key are set in the inspector and passed unchanged to GameConfig.Initialize.
        /// </summary>
        [SerializeField]
        string iv;
        [SerializeField]
        string key;
        public GameObject debugViewPrefab;

        // 更新数据:
        bool isUpgradeVersion;
        /// <summary>
        /// Upgrade details are filled in during Start and read later in onInitDataConfig, after
        /// GameData has loaded.
        /// </summary>
        string fromVersion;
        string toVersion;
        GameLauncherConfig clientConfig;

        IEnumerator Start()
        {
            // The remote config request runs in its own coroutine and is not awaited, so later
            // steps may run before RemoteConfig.Instance is replaced.
            updateRemoteConfig();

            // Relies on GameLauncherConfigCtl.Awake having assigned Instance; Unity runs Awake on
            // scene objects before any Start.
            clientConfig = GameLauncherConfigCtl.Instance.gameLauncherConfig;

            LauncherView.Instance.SetActive(true);

            Input.multiTouchEnabled = false;

            ClientVersion.IsTestClient = clientConfig.isTest;

            LauncherView.SetProgress("加载中", 5);

            yield return null;
            // The SDK setup runs inside the WaitUntil predicate, which returns true on its first
            // check, so it runs once. An exception is logged and reported, and startup continues
            // anyway.
            yield return new WaitUntil(() =>
            {
                try
                {
                    string key = string.Empty;
                    key = "UMENG_IOS_APP_KEY"; // 苹果版
                    key = "UMENG_ANDROID_APP_KEY"; // 安卓版
                    Tracking.Instance.init("TRACKING_APP_KEY", "PartnerChannel");
                    Umeng.Analytics.StartWithAppKeyAndChannelId(key, clientConfig.gameChannel.ToString());
                    Umeng.Analytics.SetLogEnabled(true);
                    if (clientConfig.isTest) LogUtil.LogError(string.Format("[TestInfo] GA device info:{0}", Umeng.Analytics.GetDeviceInfo()));
                }
                catch (Exception e)
                {
                    LogUtil.LogException(e);
                    ReportError.Report("GameLauncher.InitSdk:" + e.Message);
                }

                return true;
            });
            Umeng.Analytics.Event("load_start");

            // 初始化单例
            UIManager.Create();
            ContextManager.Create();
            HUIEventManager.Create();

            // Passes platform code "2" on iPhone and "1" on every other platform.
            PromotionUtil.instance.init(Application.productName, (Application.platform == RuntimePlatform.IPhonePlayer ? "2" : "1"));

            LauncherView.SetProgress("基础库", 10);
            UnityMainThreadDispatcher.Instance.Initialize();
            NetManager.Instance.Initialize(clientConfig.httpTimeOut);
            ReportError.Instance.Initialize(clientConfig.isTest);
            DownLoadManager.Instance.Initialize(clientConfig.maxDownloads, clientConfig.maxErrorDownloads, clientConfig.useLog);
            PelvavikSceneManager.Instance.Initialize();

            ConfigVersion.Initialize();

            // The stored version and test flag are read into locals before any reset, so the
            // checks below compare against the previous run's values.
            string versionCode = HPrefs.GetValue<string>("VersionCode", string.Empty);
            bool appIsTest = HPrefs.GetValue<bool>("AppIsTest", false);
            if (!HPrefs.HasKey("PelvavikPuzzleBox"))
            {
                HPrefs.SetValue("PelvavikPuzzleBox", 123321);
                if (clientConfig.useLog) LogUtil.LogError("new player!!");
            }
            // Switching between test and non-test builds wipes all PlayerPrefs.
            if (appIsTest != clientConfig.isTest)
            {
                LogUtil.LogError("[TestInfo]test版本切换,清除所有数据");
                PlayerPrefs.DeleteAll();
            }

            // 检测升级
            bool isNew = string.IsNullOrEmpty(versionCode);
            // Runs on a fresh install, a version change or a test-flag switch, and rewrites the
            // version and flag files and prefs. The cache is cleared whenever the version or flag
            // differs, which includes a fresh install because the empty stored version differs.
            // Example: a stored 1.3.0 with any other app version clears the cache, records the
            // upgrade, and later triggers the data swap in onAfterApplicationUpgrage.
            if (isNew || versionCode != Application.version || appIsTest != clientConfig.isTest)
            {
                FileHelper.WriteAllText(PathHelper.VERSION_FILEPATH, Application.version);
                FileHelper.WriteAllText(PathHelper.APP_IS_TEST_FILEPATH, clientConfig.isTest ? "1" : "0");
                HPrefs.SetValue("AppIsTest", clientConfig.isTest);
                HPrefs.SetValue("VersionCode", Application.version);
                if (versionCode != Application.version || appIsTest != clientConfig.isTest)
                {
                    onBeforeApplicationUpgrade(versionCode, Application.version);
                }
                // A fresh install also counts as an upgrade here, with an empty fromVersion.
                if (versionCode != Application.version)
                {
                    isUpgradeVersion = true;
                    fromVersion = versionCode;
                    toVersion = Application.version;
                    ClientVersion.SetUpgrade(isUpgradeVersion, fromVersion, toVersion);
                }
            }

            LauncherView.SetProgress("初始化语言库", 20);
            LanguagesManager.Instance.Initialize();
            yield return null;

            LauncherView.SetProgress("预加载资源", 25);
            yield return StartCoroutine(UIManager.Instance.PreLoadObject<GameObject>(UIType.HomeView)); // 插入游戏预加载资源加载

            LauncherView.SetProgress("开始更新", 30);
            // PatchManager calls onStart with fresh and cached level data; the rest of startup
            // continues from that callback, not from this coroutine.
            PatchManager.Instance.Initialize(onStart, clientConfig.isTest, clientConfig.useLog, clientConfig.devMode);

            // 测试环境
            if (clientConfig.isTest)
            {
                // Test builds add a debug view configured with the test and dev-mode flags.
                GameObject go = Instantiate(debugViewPrefab);
                DebugView dv = go.GetComponent<DebugView>();
                dv.SetTestServer(clientConfig.isTest);
                dv.SetDevMode(clientConfig.devMode);
            }
        }

        private void onStart(ResponseGames resGames, ResponseGames cacheGames)
        {
            LauncherView.SetProgress("初始化游戏配置", 50);
            GlobalGameController.Instance.Initialize(clientConfig.globalGameConfig);
            GameConfig.Instance.Initialize(resGames, cacheGames, iv, key, clientConfig.useLog);

            LauncherView.SetProgress("初始化云端配置", 60);
            // Server configuration arrives through a callback, which continues startup with the
            // same resGames and cacheGames.
            ServerConfig.GetInstance().Initialize(clientConfig.isTest, delegate(ServerData serverData)
            {
                onInitDataConfig(resGames, cacheGames, serverData);

            }, clientConfig.useLog);
        }

        private void onInitDataConfig(ResponseGames resGames, ResponseGames cacheGames, ServerData serverData)
        {
            // Startup stops here if there is neither fresh nor cached level data, or if server
            // data is missing. The launcher view stays at its last progress and nothing here
            // retries.
            if (resGames == null && cacheGames == null)
            {
                PelvavikLog.LogError("游戏启动失败，没有合适的关卡配置数据");
                return;
            }

            if (serverData == null)
            {
                PelvavikLog.LogError("进入游戏失败，没有合适的游戏配置数据!!");
                return;
            }

            LauncherView.SetProgress("初始化历史数据", 70);
            GameData.Instance.Initialize(serverData);
            // Migration runs right after GameData.Initialize because it rewrites the game data
            // that was just loaded.
            if (isUpgradeVersion) onAfterApplicationUpgrage(fromVersion, toVersion);
            DialogLogic.Instance.Initialize(new IDiaplayDialog[]
            {
                NewFeaturesLogic.Instance,
                UnlockGameLogic.Instance,
                NewPlayerRewardLogic.Instance,
                GamePlayTimeLogic.Instance,
                DiscountLogic.Instance
            }
            );
            NewPlayerRewardLogic.Instance.Initialize(serverData.newPlayerReward.GetRewards());

            LocalNotificationManager.Instance.Initialize();

            // GA Event
            int firebaseEventID = (int)enFirebase.ENTRY_GAME;
            Dictionary<string, object> eventValue = new Dictionary<string, object>();
            eventValue.Add("isTest", ClientVersion.IsTestClient.ToString());
            PbAnalytics.LogAppEvent(firebaseEventID, eventValue);

            // When the progress view reports completion, the home scene loads; once it has loaded,
            // the launcher hides and HomeContext is pushed. The lines after this call run at once
            // without waiting.
            LauncherView.SetProgress("进入游戏", 100, 0.2f, delegate()
            {
                PelvavikSceneManager.DelayLoadToHome(0f, false, delegate()
                {
                    LauncherView.Instance.SetActive(false);
                    ContextManager.Instance.Push(new HomeContext());
                });
            });

            // Loads lock data so GameLockData.IsLock can be used; it uses the GameData initialized
            // above to check HasEnterGame.
            GameLockData.Instance.updateLockState();
            TaskManager.GetInstance().startDailyTimer();
            TaskManager.GetInstance().starGameTimeCounter();

            // Inner promotion ads load only when the server ad setting is on; the interstitial and
            // reward video are preloaded and the banner is shown in every case.
            if (ServerConfig.GetInstance().GetServerData().adsettings.IsInnerAdsSwitchOn())
            {
                PromotionUtil.instance.load();
            }
            AdsManager.Instance.loadInterstitial();
            AdsManager.Instance.loadRewardVideo();
            AdsManager.Instance.showBanner();
        }

        /// <summary>
        /// Deletes all cache files because cached data can mismatch the levels of the new build.
        /// </summary>
        private void onBeforeApplicationUpgrade(string from, string to)
        {
            // 升级会出现缓存和关卡不匹配的情况 这里去掉缓存
            FileHelper.DeleteAllCacheFiles();
        }

        private void onAfterApplicationUpgrage(string fromVersion, string toVersion)
        {
            // Only upgrades from 1.3.0 or 1.3.1 swap the saved NUMBERLINK and SUDOKU data, logging
            // GameData before and after the swap.
            if (fromVersion == "1.3.0" || fromVersion == "1.3.1")
            {
                LogUtil.LogError("SectionDataProgress0:" + JsonHelper.SerializeObject(GameData.Instance));
                GameData.SwapGameData(GameType.NUMBERLINK, GameType.SUDOKU);
                LogUtil.LogError("SectionDataProgress1:" + JsonHelper.SerializeObject(GameData.Instance));
            }
        }

        private void updateRemoteConfig()
        {
            // A random seed query value makes each request URL distinct, for example seed=4821.
            int r = UnityEngine.Random.Range(0, 10000000);
            string url = "http://203.0.113.10/puzzlebrain/remote/1_0_0/android/remoteconfig_offcial.json?seed=" + r;
            url = "http://203.0.113.10/puzzlebrain/remote/1_0_0/android/remoteconfig_partnerchannel.json?seed=" + r;
            StartCoroutine(NetManager.loadUrl(url, (result) =>
            {
                // A null result changes nothing. A parse exception is caught before the cache file
                // is written, so only text that parsed successfully is cached.
                if (result != null)
                {
                    try
                    {
                        RemoteConfig.Instance = JsonUtility.FromJson<RemoteConfig>(result);
                        FileHelper.WriteAllText(PathHelper.CACHE_REMOTE_CONFIG_FILE, result);
                        Debug.LogError("云端配置数据更新成功");
                    }
                    catch (Exception e)
                    {

                    }
                }
            }));
        }
    }
}
