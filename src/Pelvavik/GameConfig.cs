/*
 * A singleton that answers level-layout questions for the mini games from two catalogues handed to
 * Initialize, _resGames and _cacheGames. GetGames picks one catalogue's game list by version,
 * filters it and memoizes it, and all lookups of games, sections and level counts go through it.
 * GetSectionStr loads a section's text from a cached file or from Resources, decrypts it with
 * Blowfish CBC using the key and IV given to Initialize, and memoizes it. Initialize has to run
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;


namespace Pelvavik{
    /// <summary>
    /// 关卡相关相关 配置信息管理
    /// 注意：处理所有关卡相关信息
    /// </summary>
    public class GameConfig : Singleton<GameConfig>
    {
        private bool isInitialized; //是否初始化
        private bool UseLog; //是否需要Log
        private string bf_iv; //Blow Fish算法工具
        private KeyCode bf_key; //Blow Fish算法工具
        private ResponseGames _resGames;//服务端下载的配置信息
        private ResponseGames _cacheGames;//缓存中的配置信息
        private List<ResponseGameInfo> _contextGames; //合并后的配置信息
        private BlowFish blowFish;

        //下载或者加载过的section缓存
        private Dictionary<string, string> cacheSections = new Dictionary<string, string>();
        /// <summary>
        /// 服务端下载的配置信息 如果没有初始化抛异常
        /// </summary>
        private ResponseGames ResGames
        {
            // Guards every read of the catalogue passed first to Initialize. It throws before
            // Initialize and whenever that catalogue is null, which also makes GetSectionStr
            // throw.
            get
            {
                if (!isInitialized)
                {
                    throw(new Exception("游戏配置没有初始化"));
                }
                if (_resGames == null)
                {
                    throw ( new Exception("游戏关卡数据为空!!!"));
                }
                return _resGames;
            }
            set { _resGames = value; }
        }

        /// <summary>
        /// 缓存中的配置信息
        /// </summary>
        public ResponseGames CacheGames
        {
            get { return _cacheGames; }
            set { _cacheGames = value; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="resGames"></param>
        /// <param name="cacheGames"></param>
        /// <param name="iv"></param>
        /// <param name="useLog"></param>
        public void Initialize(ResponseGames resGames, ResponseGames cacheGames, string iv, string key, bool useLog = false)
        {
            // This does not reset _contextGames or either memo, so a repeat call keeps serving the
            // lists and texts built from the earlier catalogues.
            ResGames = resGames;
            CacheGames = cacheGames;

            isInitialized = true;
            UseLog = useLog;
            // The key and IV are taken as ASCII bytes and must match those used to encrypt the
            // section files.
            blowFish = new BlowFish(Encoding.ASCII.GetBytes(key));
            blowFish.IV = Encoding.ASCII.GetBytes(iv);
        }

        /// <summary>
        /// 配置是否已经初始化
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                // When CacheGames is null this checks the stored resource games directly.
                return Instance.isInitialized && (Instance.CacheGames != null || Instance._resGames != null);
            }
        }

        /// <summary>
        /// 获取处理后的游戏相关信息
        /// </summary>
        /// <returns></returns>
        public static List<ResponseGameInfo> GetGames()
        {
            // The list is memoized after the first call, so later changes made through the
            // CacheGames setter are not seen.
            if (Instance._contextGames != null)
            {
                return Instance._contextGames;
            }
            List<ResponseGameInfo> gameList = null;
            // With both catalogues present, the cache list wins only when its Version is strictly
            // higher: res 3 against cache 4 picks the cache, and equal versions pick res. With
            // only one present, that one is used. With neither, the ResGames getter throws.
            if (Instance.CacheGames != null && Instance._resGames != null)
            {
                gameList = Instance.ResGames.Version < Instance.CacheGames.Version
                    ? Instance.CacheGames.games
                    : Instance.ResGames.games;

            }
            else if (Instance.CacheGames == null)
            {
                gameList = Instance.ResGames.games;
            }
            else if (Instance._resGames == null)
            {
                gameList = Instance.CacheGames.games;
            }
            // Games whose type is not valid are dropped before memoizing.
            gameList = gameList.FindAll(s => s.IsValidGameType());
            Instance._contextGames = gameList;
            return gameList;
        }

        /// <summary>
        /// 获取小游戏信息
        /// </summary>
        /// <param name="gameType"></param>
        /// <returns></returns>
        public static ResponseGameInfo GetGameInfo(GameType gameType)
        {
            var games = GetGames();
            if (games == null)
            {
                LogUtil.LogError("获取gameInfo失败！！！");
            }
            // Returns null when no game has this type.
            return games.Find(s => s.EGameType == gameType);
        }

        /// <summary>
        /// 查找关卡信息，true-游戏存在
        /// </summary>
        /// <param name="gameType"></param>
        /// <returns></returns>
        public static bool HasGame(GameType gameType)
        {
            return GetGameInfo(gameType) != null;
        }

        /// <summary>
        /// 获取游戏名字
        /// </summary>
        /// <param name="gameType"></param>
        /// <returns></returns>
        public static string GetLocalDisplayName(GameType gameType)
        {
            var gameInfo = GetGameInfo(gameType);
            return gameInfo == null ? "UNKNOWN" : gameInfo.GetName();
        }

        /// <summary>
        /// 获取小游戏所有section
        /// </summary>
        /// <param name="gameType"></param>
        /// <returns></returns>
        public static List<ResponseSection> GetSections(GameType gameType)
        {
            var gameInfo = GetGameInfo(gameType);
            // An unknown game throws NullReferenceException here, whereas GetSection below returns
            // null for it.
            var sections = gameInfo.Sections;
            return sections;
        }

        /// <summary>
        /// 获取指定小游戏下的section内容
        /// </summary>
        /// <param name="gameType">小游戏类型</param>
        /// <param name="sectionId">section编号</param>
        /// <returns></returns>
        public static ResponseSection GetSection(GameType gameType, int sectionId)
        {
            var gameInfo = GetGameInfo(gameType);
            return gameInfo == null ? null : gameInfo.Sections.Find(s => s.Id == sectionId);
        }

        /// <summary>
        /// 是否是最后一个Section
        /// </summary>
        /// <param name="gameType"></param>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        public static bool IsLastSection(GameType gameType, int sectionId)
        {
            var sections = GetSections(gameType);
            // Compares against the last section in list order, not the highest Id.
            var s = sections[sections.Count - 1];
            return s.Id == sectionId;
        }

        /// <summary>
        /// 是否是小游戏中section的最后一个关卡
        /// </summary>
        /// <param name="gameType"></param>
        /// <param name="sectionId"></param>
        /// <param name="levelId"></param>
        /// <returns></returns>
        public static bool IsLastLevelInSection(GameType gameType, int sectionId, int levelId)
        {
            List<ResponseSection> sections = GetSections(gameType);

            if (sections.Count <= 0)
            {
                return false;
            }

            var section = sections.Find((ResponseSection s) => { return s.Id == sectionId; });

            //level索引从0开始，所以总关卡数减去最后一个数应该为1
            return (section.Count) == levelId + 1;
        }

        /// <summary>
        /// 下一个section
        /// </summary>
        /// <param name="gameType"></param>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        public static int GetNextSectionId(GameType gameType, int sectionId)
        {
            var sections = GetSections(gameType);

            // An unknown sectionId gives FindIndex -1, so rIndex is 0 and the first section's Id
            // comes back rather than -1.
            var index = sections.FindIndex(s => s.Id == sectionId);
            var rIndex = index + 1;
            if (rIndex >= sections.Count)
            {
                return -1;//说明是最后一个了
            }

            return sections[rIndex].Id;
        }

        public delegate T SectionStringToObject<T>(string sectionStr);
        private Dictionary<string, object> cacheObject = new Dictionary<string, object>();
        /// <summary>
        /// Parsed objects are memoized by game name plus section number: FLOW and 12 give "FLOW12".
        /// The key ignores T, so one game and section must always be read as the same type. A null
        /// parse result is stored but never counts as a hit, so it is parsed again on the next
        /// call.
        /// </summary>
        public static T GetSectionObject<T>(GameType gameType, int sectionId, SectionStringToObject strToObject)
        where T :new()
        {
            var key = gameType.ToString() + sectionId;
            object value = Instance.cacheObject.TryGet(key);
            if (value != null)
            {
                return (T) value;
            }
            string sectionStr = GetSectionStr(gameType, sectionId);
            
            // An empty string here means both sources failed. That case is logged and gives
            // default(T) without caching.
            if(string.IsNullOrEmpty(sectionStr))
            {
                LogUtil.LogError("GetSectionObject failure:" + gameType + "-" + sectionId);
                return default(T);
            }

            value = strToObject(sectionStr);

            Instance.cacheObject.TryAdd(key, value);
            return (T)value;
        }

        public static string GetSectionStr(GameType gameType, int sectionId)
        {
            LogUtil.Log(string.Format("GetSectionStr：{0}-{1}", gameType, sectionId));

            // This check runs outside the try, so an uninitialized config throws to the caller
            // rather than returning empty.
            if (Instance.ResGames == null)
            {
                throw new Exception("resGame sections config!!");
            }

            string ret = string.Empty;
            try
            {
                // Tries the cached file first and the bundled resource second. An exception from
                // the cache step is caught below, so the resource step is not tried and the result
                // is empty.
                ret = Instance._GetSectionFromCache(gameType, sectionId);

                if (string.IsNullOrEmpty(ret))
                {
                    ret = Instance._GetSectionFromResource(gameType, sectionId);
                }

                if (string.IsNullOrEmpty(ret))
                {
                    LogUtil.LogError(string.Format("get sectionstr failured {0}-{1}", gameType, sectionId));
                }
            }
            catch (Exception ex)
            {
                LogUtil.LogError(string.Format("GetSectionStr：{0}-{1}-{2}", gameType, sectionId, ex));
            }
            return ret;
        }

        private bool _HasCached(string sectionName)
        {
            return cacheSections.ContainsKey(sectionName);
        }
        /// <summary>
        /// 缓存目录里获取数据
        /// </summary>
        /// <param name="gameType"></param>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        private string _GetSectionFromCache(GameType gameType, int sectionId)
        {
            var ret = string.Empty;
            var section = GetSection(gameType, sectionId);
            // The Url comes from the merged game list and is mapped to a full path in the cache
            // directory, which is also the memo key.
            var section_file_name = PathHelper.GetCacheFullNameFromUrl(section.Url);
            if (_HasCached(section_file_name))
            {
                ret = cacheSections[section_file_name];
            }
            else
            {
                try
                {
                    if (!File.Exists(section_file_name))
                    {
                        //说明没有下载好
                        //这里用于区分是服务器版本文件的问题，还是本地缓存版本文件的问题
                        return ret;
                    }
                    ret = File.ReadAllText(section_file_name);
                    // The file text is Base64. After Blowfish CBC decryption, the bytes are read
                    // as UTF-8 and NUL characters are removed before memoizing.
                    ret = Encoding.UTF8.GetString(blowFish.Decrypt_CBC(Convert.FromBase64String(ret)));
                    ret = ret.Replace("\0", string.Empty);
                    cacheSections[section_file_name] = ret;
                }catch(Exception ex)
                {
                    LogUtil.LogError("ex:" + ex + "  " + ret);
                    // Rethrown so GetSectionStr logs it; the memo is written only on success.
                    throw;
                }
            }

            if (UseLog)
            {
                LogUtil.Log("_GetSectionFromCache:" + section_file_name + " " + ret);
            }
            
            return ret;
        }
        /// <summary>
        /// 包内的目录获取数据
        /// </summary>
        /// <param name="gameType"></param>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        private string _GetSectionFromResource(GameType gameType, int sectionId)
        {
            // Looks the section up in _resGames directly rather than in the merged list. It uses
            // the Url's file name without extension, because Resources.Load takes names without
            // one.
            var section = ResGames.games.Find(s => s.EGameType == gameType).Sections.Find(s => s.Id == sectionId);
            var section_file_name = PathHelper.GetFileNameWithoutExtensionFromUrl(section.Url);
            if (_HasCached(section_file_name))
            {
                return cacheSections[section_file_name];
            }
            if (UseLog)
            {
                LogUtil.Log("_GetSectionFromResource:" + section_file_name);
            }
            var text_asset = Resources.Load<TextAsset>(section_file_name);
            // A missing asset is logged and falls through to the empty result.
            if (!text_asset)
            {
                LogUtil.LogError("[_GetSectionFromResource]获取section数据失败:" + section_file_name);
            }
            else 
            {
                var ret = string.Empty;
                try
                {
                    ret = text_asset.text;
                    ret = Encoding.UTF8.GetString(blowFish.Decrypt_CBC(Convert.FromBase64String(ret)));
                    ret = ret.Replace("\0", string.Empty);
                    cacheSections[section_file_name] = ret;
                }catch(Exception ex)
                {
                    LogUtil.LogError("ex:" + ex + "  " + ret);
                } 
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sums level counts over all sections: counts 10 and 20 give 30. An unknown game gives 0.
        /// </summary>
        public static int GetLevelsCount(GameType gameType)
        {
            var games = GetGames();
            if (games == null)
            {
                return 0;
            }
            var gInfo = games.Find(s => s.EGameType == gameType);
            if (gInfo == null)
            {
                return 0;
            }

            //遍历所有的section
            int count = 0;
            foreach (var section in gInfo.Sections)
            {
                count += section.Count;
            }

            return count;
        }

        /// <summary>
        /// Returns the level count of the matching section only, or 0 when the game or section is
        /// missing.
        /// </summary>
        public static int GetLevelsCount(GameType gameType, int sectionId)
        {
            var games = GetGames();
            if (games == null)
            {
                return 0;
            }
            var gInfo = games.Find(s => s.EGameType == gameType);
            if (gInfo == null)
            {
                return 0;
            }

            foreach (var section in gInfo.Sections)
            {
                if (section.Id == sectionId)
                {
                    return section.Count;
                }
            }

            return 0;
        }

        public static int GetSectionsCount(GameType gameType)
        {
            var games = GetGames();
            if (games == null)
            {
                return 0;
            }
            var gInfo = games.Find(s => s.EGameType == gameType);

            return gInfo != null ? gInfo.Sections.Count : 0;
        }

        /// <summary>
        /// 第一个section的信息
        /// </summary>
        /// <param name="gameType"></param>
        public static ResponseSection GetFirstSection(GameType gameType)
        {
            var sections = GetSections(gameType);
            // Returns null for a game with no sections; an unknown game throws inside GetSections.
            return sections.Count <= 0 ? null : sections[0];
        }

        /// <summary>
        /// 验证关卡ID的合理性
        /// </summary>
        /// <param name="gameType"></param>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        public static bool IsValidSectionId(GameType gameType, int sectionId)
        {
            if (GetGames() == null)
            {
                return false;
            }

            var gameInfo = GetGameInfo(gameType);
            if (gameInfo == null)
            {
                return false;
            }

            // Uses the game info's own section lookup, and logs before returning false on failure.
            var section = gameInfo.GetSection(sectionId);
            if (section != null)
            {
                return true;
            }
            LogUtil.LogError(string.Format("failed to verify section information:{0}-{1}", gameType, sectionId));
            return false;
        }

        public static List<ResponseSection> GetNormalSections(GameType gameType)
        {
            var gameInfo = GetGameInfo(gameType);
            // GetSections(false) here and GetSections(true) in GetExtendSections split the same
            // game's sections. Both throw for an unknown game, while HasExtendSections checks for
            // null first.
            return gameInfo.GetSections(false);
        }

        public static List<ResponseSection> GetExtendSections(GameType gameType)
        {
            var gameInfo = GetGameInfo(gameType);
            return gameInfo.GetSections(true);
        }

        public static bool HasExtendSections(GameType gameType)
        {
            var gameInfo = GetGameInfo(gameType);
            return gameInfo != null && gameInfo.GetSections(true).Count > 0;
        }
    }
}
