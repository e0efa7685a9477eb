/*
 * Runs a one-shot startup update of game and server configuration. BeginUpdate fires two HTTP
 * requests, and each response handler bumps ContextHttpCount. Once both requests have answered
 * without error, tryUpdateLevelConfig queues missing section files for download. Fetched configs
 * are held in temporary fields until saveToFile writes them along with their version numbers.
 * Success, failure and timeout are all reported through CallPatchFinished, which stops the timer,
 * reloads the game config and hands it to the callback given to Initialize. Initialize must be
 * called first, because it wires the callbacks and starts the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Cache;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Pelvavik
{
    public class PatchManager : BaseMonoSingleton<PatchManager>
    {
        #region 版本号配置
        
        /// <summary>
        /// Filled into the first placeholder of the game-config URL.
        /// </summary>
        public static string Version = "0";
        /// <summary>
        /// The time query value is computed once, when the static fields initialize. The other
        /// placeholders are filled by GetGameConfigUrl.
        /// </summary>
        public static string TestLevelDataUrl = "http://test.puzzlehub.example/api/puzzlebox/gameconfig?pv={0}&dv={1}&did={2}&time=" + System.DateTime.Now.ToUnixTime().ToString();
        public static string OnlineLevelDataUrl = "http://www.puzzlehub.example/api/puzzlebox/gameconfig?pv={0}&dv={1}&did={2}&time=" + System.DateTime.Now.ToUnixTime().ToString();
        /// <summary>
        /// Placeholders are filled by GetServerConfigUrl with the platform code, the device id and
        /// the local server-config version.
        /// </summary>
        public static string TestServerconfigUrl = "http://test.puzzlehub.example/api/puzzlebox/settings_v3?platform={0}&did={1}&version={2}&time=" + System.DateTime.Now.ToUnixTime().ToString();
        public static string OnlineServerconfigUrl = "http://www.puzzlehub.example/api/puzzlebox/settings_v3?platform={0}&did={1}&version={2}&time=" + System.DateTime.Now.ToUnixTime().ToString();
        #endregion
        
        
        #region 错误码

        /// <summary>
        /// Timeout1 labels the config-request phase and Timeout2 the section-download phase; the
        /// label becomes the failure reason.
        /// </summary>
        public const string ErrorTimeout1 = "Timeout1";
        public const string ErrorTimeout2 = "Timeout2";
        public const string ErrorNoInternet = "NoInternet ";
        public const string ErrorServerError = "Server Error";
        
        #endregion

        #region 上下文
        
        /// <summary>
        /// Counts finished config requests, successful or not; always set through ContextHttpCount.
        /// </summary>
        private int mHttpCount;
        /// <summary>
        /// Any non-zero value makes the next count change finish the patch as failed.
        /// </summary>
        private int mHttpErrorCount;
        public static enPatchState EnPatchState { get; private set; }
        public static string PatchReason { get; private set; }
        /// <summary>
        /// Each set queues onContextHttpCountChanged on the main thread, with the value captured at
        /// this set.
        /// </summary>
        private int ContextHttpCount
        {
            get { return mHttpCount; }
            set
            {
                mHttpCount = value;
                if (onContextHttpCountChanged != null)
                {
                    UnityMainThreadDispatcher.EnqueueAction(() =>
                    {
                        onContextHttpCountChanged(value);
                    });
                }
            }
        }

        private Action<int> onContextHttpCountChanged;
        /// <summary>
        /// One request for the game config plus one for the server config.
        /// </summary>
        private readonly int fixedHttpCount = 2;
        private string errorMsg = string.Empty;
        #endregion

        #region 定时
        /// <summary>
        /// Handle of the running timeout coroutine; null when none is running.
        /// </summary>
        private Coroutine timeOutCoroutine;
        #endregion

        #region 关卡下载
        /// <summary>
        /// Total number of queued section downloads, used as the denominator of the progress
        /// display.
        /// </summary>
        private int downLoadCount = 0;
        /// <summary>
        /// Sections still waiting to download; entries are removed by URL as each download
        /// succeeds.
        /// </summary>
        private List<TaskSection> downLoadList = new List<TaskSection>();
        #endregion

        #region 补丁回调
        /// <summary>
        /// Cleared after its first call, so the result is delivered once.
        /// </summary>
        private Action<ResponseGames, ResponseGames> onPatchFinished;
        #endregion

        #region 测试配置
        /// <summary>
        /// 打开日志调试器
        /// </summary>
        private bool UseLog;
        /// <summary>
        /// 打开调试器
        /// </summary>
        private bool DevMode;
        /// <summary>
        /// 是否是测试地址
        /// </summary>
        private bool IsTest;
        #endregion

        #region 数据文件

        /// <summary>
        /// Filled from the pb_game config in CallPatchFinished and handed to the finish callback.
        /// </summary>
        ResponseGames games;//关卡主数据

        /// <summary>
        /// Set only when the server returns code 200 with a non-empty game list; null means no
        /// game-config update.
        /// </summary>
        private ResponseGames mTempGameConfig;//临时的GameConfig数据
        /// <summary>
        /// Set only when the server-config response carries data; null means nothing to save.
        /// </summary>
        private ServerData mTempServerConfig;//临时的服务端数据


        /// <summary>
        /// Local record of the saved config versions. It may be null, which the two version getters
        /// read as version 0.
        /// </summary>
        private ConfigVersion mConfigVersion;


        
        /// <summary>
        /// Section files that exist without downloading; in the editor, saveToFile refreshes this
        /// list from the new game config.
        /// </summary>
        private InnerSectionFileList mInnerSectionFileList;
        #endregion

        #region 公开属性
        /// <summary>
        /// Platform code sent to the server: 2 for iPhone, 1 for Android and for any other
        /// platform.
        /// </summary>
        private static int Platform
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        return 2;
                    case RuntimePlatform.Android:
                        return 1;
                    default:
                        return 1;
                }
            }
        }


        #endregion


        /// <summary>
        /// Entry point: stores the flags, loads local versions and the inner section list, wires
        /// the callbacks and starts both requests. A null onFinished is logged, but the update
        /// still runs.
        /// </summary>
        public void Initialize(Action<ResponseGames,ResponseGames>onFinished,bool isTest,bool useLog=false,bool devMode = false)
        {
            UseLog = useLog;
            DevMode = devMode;
            IsTest = isTest;
            mConfigVersion = ConfigVersion.GetConfigVersion();
            mInnerSectionFileList = new InnerSectionFileList().Initialize();
            if (onFinished == null)
            {
                LogUtil.LogError("未设置完成的回调！！！");
            }
            onPatchFinished = onFinished;
            // Must be set before BeginUpdate, because ContextHttpCount dispatches only when this
            // handler exists.
            onContextHttpCountChanged = _onContextHttpCountChanged;
            
            BeginUpdate();
        }


        protected override void onAwake()
        {
        }
        /// <summary>
        /// 获取本地的关卡配置文件版本号
        /// </summary>
        /// <returns></returns>
        private int GetGameConfigVersion()
        {
            if (mConfigVersion == null)
                return 0;
            
            return mConfigVersion.GameConfigVersion;
        }
        /// <summary>
        /// 获取本地的服务器配置文件版本号
        /// </summary>
        /// <returns></returns>
        private int GetServerConfigVersion()
        {
            if (mConfigVersion == null)
                return 0;
            return mConfigVersion.ServerConfigVersion;
        }

        /// <summary>
        /// 获取关卡配置文件Url地址
        /// </summary>
        /// <param name="versionCode"></param>
        /// <returns></returns>
        private string GetGameConfigUrl(int versionCode)
        {
            // Placeholder 0 gets Version, 1 the local game-config version, and 2 the lowercased
            // device identifier.
            return string.Format(IsTest ? TestLevelDataUrl : OnlineLevelDataUrl, Version, versionCode,
                SystemInfo.deviceUniqueIdentifier.ToLower());
        }
        /// <summary>
        /// 获取服务器Url文件地址
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public string GetServerConfigUrl(int version)
        {
            // Unlike the game-config URL, this passes the device identifier without lowercasing
            // it.
            return string.Format(IsTest ? TestServerconfigUrl : OnlineServerconfigUrl, Platform, SystemInfo.deviceUniqueIdentifier,version);
        }

        /// <summary>
        /// Does nothing when no timer runs, so repeated calls are harmless.
        /// </summary>
        private void StopTimeOutCoroutine()
        {
            if(timeOutCoroutine == null)
                return;
            
            MonoSingleton<PatchManager>.Instance.StopCoroutine(timeOutCoroutine);
            timeOutCoroutine = null;
        }
        /// <summary>
        /// Ends the patch. It stops the timer, reloads the game config, publishes state and reason
        /// as static properties, and calls the finish callback. Later calls skip the callback
        /// because it has been cleared, but every call still logs an analytics event.
        /// </summary>
        private void CallPatchFinished(enPatchState enPatchState,string reason=null)
        {
            StopTimeOutCoroutine();
            
            LogUtil.Log("CallPatchFinished 1");
            if (onPatchFinished != null)
            {
                LogUtil.Log("CallPatchFinished 2");
                // The game config is read back through ResourceLoader rather than taken from
                // mTempGameConfig. If no bytes come back, games keeps its earlier value.
                byte[] bytes = MonoSingleton<ResourceLoader>.Instance.LoadConfig("pb_game");
                if (bytes != null && bytes.Length > 0)
                {
                    games = ProtobufHelper.DeserializeObject<ResponseGames>(bytes);
                }
                EnPatchState = enPatchState;
                PatchReason = reason;

                // The same object is passed as both arguments.
                onPatchFinished.Invoke(games, games);
                onPatchFinished = null;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"State",enPatchState.ToString()}
            };
            // A reason is attached only for failures; on success it is omitted.
            if(enPatchState == enPatchState.Failed)
                parameters.Add("Reason",reason);
            
            PbAnalytics.LogAppEvent(enFirebase.LoadingSucceed, parameters);
        }

        /// <summary>
        /// The error check comes first, so one failed request fails the whole patch as soon as its
        /// response is counted, without waiting for the other.
        /// </summary>
        private void _onContextHttpCountChanged(int count)
        {
            if (mHttpErrorCount > 0)
            {
                LogUtil.LogError("[TestInfo]更新失败!!" + errorMsg);
                CallPatchFinished(enPatchState.Failed,errorMsg);
                return;
            }
             
            // Example: the game config arrives (count 1, nothing happens), then the server config
            // arrives (count 2) and section checking starts.
            if (count == fixedHttpCount) //所有的网络请求完成，才可以进行关卡数据的更新
            {
                
                tryUpdateLevelConfig();
            }
        }
        /// <summary>
        /// 开始更新
        /// </summary>
        private void BeginUpdate()
        {
             
            // Without reachability the patch fails at once with NoInternet, and no timer is
            // started.
            if (NetManager.netWorkReachable)
            {
                // Both requests must finish within 4 real-time seconds, or the patch fails with
                // Timeout1.
                timeOutCall(4, ErrorTimeout1);
                //下载关卡数据文件
                NetManager.Get(GetGameConfigUrl(GetGameConfigVersion()), onGameConfigResponseSuccess, onGameConfigResponseError);

                //下载服务器配置数据文件
                NetManager.Get(GetServerConfigUrl(GetServerConfigVersion()), onServerConfigResponseSuccess, onServerConfigResponseError);
               
            }
            else
            {
                CallPatchFinished(enPatchState.Failed,ErrorNoInternet);
            }
        }
      
        #region 网络请求监听
        /// <summary>
        /// Every exit, including the early returns, increments ContextHttpCount in finally, so this
        /// response is counted exactly once.
        /// </summary>
        void onGameConfigResponseSuccess(string url,byte[] data)
        {
            try
            {
                string jsonString = GetString(data);
                if (UseLog)
                {
                    LogUtil.Log("<color=green>[TestInfo]response levelConfig:" + url + "\n" + jsonString + "</color>");
                }
                ResponseData result = JsonHelper.DeserializeObject<ResponseData>(jsonString);
                // A null result or a non-200 code is logged but not counted as an error, so the
                // patch continues with no game-config update.
                if (result == null || !result.Code.Equals(200))
                {
                    LogUtil.LogError(string.Format("[TestInfo]server error:onGameConfigResponseSuccess:{0}-{1}",result==null,result == null ? null : (object)result.Code));
                    return;
                }
               

                // An empty game list also leaves mTempGameConfig null, which means no update.
                if (result.Games == null || result.Games.games.Count <= 0) return;

                mTempGameConfig = result.Games;

                if (UseLog)
                {
                    LogUtil.LogError("[TestInfo]need upgrade level config!!" + (result.Games != null));
                }
            }
            catch (Exception e)
            {
                // Parse and other exceptions count as errors, with the reason Server Error 1.
                mHttpErrorCount++;

                errorMsg = ErrorServerError + " 1";

                LogUtil.LogError(e);
            }
            finally
            {
                ContextHttpCount ++;
            }
        }

        /// <summary>
        /// Accepts only a bare file name. It rejects null or empty names, . and .., characters
        /// invalid in file names, and slashes, backslashes or colons. For example, sec1.json passes
        /// and ../sec1.json fails.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && fileName != "." && fileName != ".." &&
                   fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
                   fileName.IndexOfAny(new[] { '/', '\\', ':' }) < 0;
        }

        private static string GetString(byte[] data)
        {
            var encoding = System.Text.Encoding.UTF8;
            return encoding.GetString(data);
        }
       
        /// <summary>
        /// mHttpErrorCount is incremented before ContextHttpCount, so the queued count handler sees
        /// the error.
        /// </summary>
        void onGameConfigResponseError(string url,string error)
        {
            errorMsg = PatchManager.ErrorServerError;
            mHttpErrorCount++;
            ContextHttpCount ++;
            if (UseLog)
            {
                LogUtil.LogError("[TestInfo]response levelConfig:" + url + "\n" + error);
            }
        }
      
        /// <summary>
        /// Follows the same counting rule as the game-config handler: finally always increments
        /// ContextHttpCount.
        /// </summary>
        void onServerConfigResponseSuccess(string url,byte[] data)
        {
            try
            {
                var encoding = System.Text.Encoding.UTF8;
                string jsonString = encoding.GetString(data);
                if (UseLog)
                {
                     LogUtil.Log("<color=red>[TestInfo]response serverConfig:" + url + "\n" + jsonString + "</color>");
                }
                ServerConfigResponse result = JsonHelper.DeserializeObject<ServerConfigResponse>(jsonString);

                // Missing data is treated as nothing to update, so mTempServerConfig stays null
                // and saveToFile writes no server config.
                if (result != null && result.data != null)
                {
                    LogUtil.Log("[TestInfo]收到云端配置数据:" + url + "\n" + jsonString);

                    mTempServerConfig = result.data;
                }
                else
                {
                    LogUtil.Log("[TestInfo]" + jsonString);
                    LogUtil.Log("[TestInfo]不需要更新云端配置:" + GetServerConfigVersion());
                }
            }
            catch (Exception e)
            {
                mHttpErrorCount++;

                errorMsg = ErrorServerError + " 2";
                LogUtil.LogError(e);
            }
            finally
            {
                ContextHttpCount ++;
            }


        }
        /// <summary>
        /// Logs the error even when UseLog is off, unlike the game-config error handler.
        /// </summary>
        void onServerConfigResponseError(string url,string error)
        {
            errorMsg = PatchManager.ErrorServerError;
            mHttpErrorCount++;
            ContextHttpCount ++;
            LogUtil.LogError("response serverConfig:" + url + "\n" + error);
        }
        #endregion


        #region 发起各种下载请求

        /// <summary>
        /// Runs once both config requests have finished without error. It builds downLoadList from
        /// sections whose files are neither on disk nor in the inner list, then starts their
        /// downloads. With nothing to download, it saves and finishes at once.
        /// </summary>
        private void tryUpdateLevelConfig()
        {
            try
            {
               
                // Restarts the timer for the download phase: 4 more real-time seconds, after which
                // the patch fails with Timeout2.
                timeOutCall(4, ErrorTimeout2);
                if (mTempGameConfig != null)
                {
                    foreach (var gameInfo in mTempGameConfig.games)
                    {
                        foreach (ResponseSection section in gameInfo.Sections)
                        {
                            string fileName = PathHelper.GetFileNameFromUrl(section.Url);
                            // Names that could point outside the target folder are skipped rather
                            // than downloaded.
                            if (!IsPlainFileName(fileName))
                            {
                                LogUtil.LogError("[TestInfo]invalid section file name:" + section.Url);
                                continue;
                            }
                            // Sections listed as inner files are never queued.
                            bool isInnerFile = mInnerSectionFileList.ExitsFile(fileName);

                            // In the editor, files go to the resource path and duplicate URLs are
                            // not filtered. On devices, files go to the cache path and each URL is
                            // queued once.
                            if (Application.isEditor)
                            {
                                string resfilename = PathHelper.GetResFullNameFromUrl(section.Url);
                                if (!File.Exists(resfilename)&&!isInnerFile)
                                {
                                    downLoadList.Add(new TaskSection(section, gameInfo));
                                    
                                }
                            }
                            else
                            {
                                string cachefilename = PathHelper.GetCacheFullNameFromUrl(section.Url);
                                if (File.Exists(cachefilename)||isInnerFile) continue;
                                    
                                // Two sections sharing a URL yield a single download.
                                if (downLoadList.Find(s => s.ResponseSection.Url == section.Url) == null)
                                {
                                    downLoadList.Add(new TaskSection(section, gameInfo));
                               
                                }
                            }

                        }
                    }

                    if (downLoadList.Count > 0)
                    {
                        // Captures the total before downloads start, because downLoadList shrinks
                        // as they complete.
                        downLoadCount = downLoadList.Count;
                        foreach (TaskSection task in downLoadList)
                        {
                            MonoSingleton<DownLoadManager>.Instance.AddDownLoad(task.ResponseSection.Url,
                                OnDownLoadSectionFileSuccess, OnDownLoadSectionFileFailured);

                        }
                    }
                    else
                    {
                        LogUtil.LogError("[TestInfo]没有需要下载的Section文件！");
                        saveToFile();
                        CallPatchFinished(enPatchState.Success);
                    }
                }
                else
                {
                    LogUtil.LogError("[TestInfo]没有需要下载的关卡数据");
                    saveToFile();
                    CallPatchFinished(enPatchState.Success);
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        /// <summary>
        /// Writes the downloaded text to the resource or cache path unless a file is already there,
        /// then removes every task with this URL. The patch succeeds when the list empties.
        /// </summary>
        private void OnDownLoadSectionFileSuccess(string url, WWW www)
        {
            if (UseLog)
            {
                LogUtil.Log("OnDownLoadSectionFileSuccess:" + url);
            }

            try
            {
                var task = downLoadList.Find(s => s.ResponseSection.Url == url);

                if (task != null)
                {
                    string jsonstring = www.text;
                    if (Application.isEditor)
                    {
                        string filename = PathHelper.GetResFullNameFromUrl(task.ResponseSection.Url);
                        if (!File.Exists(filename))
                        {
                            if (UseLog)
                            {
                                LogUtil.Log("OnDownLoadSectionFileSuccess 写入文件:" +filename);
                                
                            }
                            FileHelper.WriteAllText(filename, jsonstring);
                        }
                    }
                    else
                    {
                        string filename = PathHelper.GetCacheFullNameFromUrl(task.ResponseSection.Url);
                        if (!File.Exists(filename))
                        {
                            if (UseLog)
                            {
                                LogUtil.Log("OnDownLoadSectionFileSuccess 写入文件:" +filename);
                                
                            }
                            FileHelper.WriteAllText(filename, jsonstring);
                        }
                    }
                }
                // RemoveAll drops every entry with this URL, including editor duplicates, so one
                // download settles them all.
                int count = downLoadList.RemoveAll(s => s.ResponseSection.Url == url);
                if (count > 0)
                {
                    if (downLoadCount > 0)
                    {
                        // Progress shows done/total and maps completion onto 30–50. With 4 queued
                        // and 1 left, the label is 3/4 and the value is Lerp(30, 50, 0.75) = 45.
                        LauncherView.SetProgress(string.Format("{0}/{1}",(downLoadCount - downLoadList.Count),downLoadCount), Mathf.RoundToInt(Mathf.Lerp(30, 50, (float)(downLoadCount - downLoadList.Count)/downLoadCount)));
                    }
                    if (UseLog)
                    {
                        LogUtil.Log("OnDownLoadSectionFileSuccess: remove " + count);
                    }
                      
                }
                // saveToFile runs before CallPatchFinished here, as on the other success paths.
                if (downLoadList.Count <= 0)
                {

                    if (UseLog)
                    {
                        LogUtil.Log("[TestInfo]关卡数据下载完成！");
                    }
                    
                    saveToFile();
                    CallPatchFinished(enPatchState.Success);
                }
            }
            catch (System.Exception e)
            {
                 // Any exception while writing fails the patch with the reason Server Error.
                 CallPatchFinished(enPatchState.Failed,ErrorServerError);
                LogUtil.LogError(e);
            }
        }

        /// <summary>
        /// One failed section download cancels every download still queued and fails the patch.
        /// </summary>
        private void OnDownLoadSectionFileFailured(string url, string error)
        {
            LogError("OnDownLoadSectionFileFailure:" + url + "  " + error);
            foreach (var task in downLoadList)
            {
                MonoSingleton<DownLoadManager>.Instance.CancelDownload(task.ResponseSection.Url);
            }
            
            CallPatchFinished(enPatchState.Failed,ErrorServerError);
        }

        #region 定时超时处理

        /// <summary>
        /// Only one timer runs at a time: a new call stops the previous one first.
        /// </summary>
        private void timeOutCall(float timeOut, string typeofTimeOut)
        {
            StopTimeOutCoroutine();

            timeOutCoroutine = MonoSingleton<PatchManager>.Instance.StartCoroutine(_timeOutCall(timeOut, typeofTimeOut));
        }

        private IEnumerator _timeOutCall(float timeOut, string typeOfTimeOut)
        {
            // A real-time wait, so Time.timeScale does not stretch the timeout.
            yield return new WaitForSecondsRealtime(timeOut);
            if (UseLog)
            {
                LogUtil.LogError("web rquest timeout!!!" + typeOfTimeOut);
            }
            // Reaching this point means the phase did not finish in time; the label passed to
            // timeOutCall becomes the failure reason.
            CallPatchFinished(enPatchState.Failed,typeOfTimeOut);
            StopTimeOutCoroutine();
        }

        #endregion

        #region 保存数据到文件中

        //保存数据到文件中
        private void saveToFile()
        {
            try
            {
                // Creates a fresh version record when none was loaded, so versions can still be
                // stored.
                if (this.mConfigVersion == null)
                {
                    this.mConfigVersion = new ConfigVersion();
                }
                bool isNeedSave = false;
                // Each config is written only if it was fetched in this run. The editor writes to
                // the resource path and devices write to the cache path.
                if (mTempServerConfig != null)
                {

                    byte[] serverConfigBytes = ProtobufHelper.SerializeObject(mTempServerConfig);
                    FileHelper.WriteAllBytes(Application.isEditor?PathHelper.PB_RES_DATA_FILEPATH_WITHEXTENSION: PathHelper.PB_CACHE_DATA_FILEPATH, serverConfigBytes);


                    // The version is recorded only after the file write. If the write throws, the
                    // catch below skips the version save.
                    mConfigVersion.ServerConfigVersion = mTempServerConfig.version;
                    isNeedSave = true;

                }

                if (mTempGameConfig != null)
                {

                    byte[] gameConfigBytes = ProtobufHelper.SerializeObject(mTempGameConfig);
                    if (Application.isEditor)
                    {
                        FileHelper.WriteAllBytes(PathHelper.PB_RES_GAME_FILENAME_WITHEXTENSION, gameConfigBytes);
                        // In the editor, the inner section list is also refreshed from the new
                        // game config.
                        mInnerSectionFileList.Save(mTempGameConfig);
                    }
                    else
                    {
                        FileHelper.WriteAllBytes(PathHelper.PB_CACHE_GAME_DATA_FILEPATH, gameConfigBytes);

                    }


                    if (mTempGameConfig != null)
                        mConfigVersion.GameConfigVersion = mTempGameConfig.Version;
                    isNeedSave = true;


                }

                // The version file is saved only when at least one config was written.
                if (isNeedSave)
                {
                    mConfigVersion.Save();
                    LogUtil.Log("[TestInfo]数据更新完成" + mConfigVersion);
                }
                else
                {
                    LogUtil.Log("[TestInfo]不需要重新写入配置文件" + mConfigVersion);

                }

            }
            catch (System.Exception e)
            {
                // Errors are logged and swallowed, so the caller still goes on to report success.
                LogUtil.LogError("[TestInfo]" + e);
            }
        }

        #endregion

    }

    //=========================
    //    CustomClass
    //=========================
    public class TaskSection
    {
        /// <summary>
        /// Pairs a section with the game it belongs to in the download queue; lookups match on
        /// ResponseSection.Url.
        /// </summary>
        public ResponseSection ResponseSection;
        public ResponseGameInfo ResponseGameInfo;

        public TaskSection(ResponseSection responseSection, ResponseGameInfo responseGameInfo)
        {
            ResponseSection = responseSection;
            ResponseGameInfo = responseGameInfo;
        }
    }
}
