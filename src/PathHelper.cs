/*
 * Builds the file-system paths for cached game and level data under
 * Application.persistentDataPath, and for source data under the project's Assets/Resources folder.
 * Static fields are composed from earlier fields, so their order of declaration matters. The level
 * helpers turn a game type and a section id into file names. The URL helpers take a URL's last
 * segment and place it in the cache or resource level folders. InitDirecory creates the cache
 * folders, plus the resource level folder when running in the editor.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;

public sealed class PathHelper
{
    

    public static string VERSION_FILENAME = "version";
    public static string APP_IS_TEST_FILENAME = "app";
    public static string GAME_FILENAME = "game";
    public static string DATA_FILENAME = "data";
    public static string SECTIONS_DIRECTORY_NAME = "sections";
    public static string LEVELDATA_DIRECTORY_NAME = "leveldata";
    public static string CACHE_FILE_EXTENSION = ".data";
    public static string RES_FILE_EXTENSION = ".bytes";

    public static readonly string GAME_DATA_FILENAME = "game.data";
    /// <summary>
    /// 持久化数据根目录
    /// </summary>
    public static readonly string CACHE_ROOT_DIRECTORY = Application.persistentDataPath;
    /// <summary>
    /// Static initializers run in textual order. CACHE_ROOT_DIRECTORY must be declared above this
    /// line, or Path.Combine would receive null and throw when the type initializes.
    /// </summary>
    public static string CACHE_GAME_DATA_DIRECTORY = Path.Combine(CACHE_ROOT_DIRECTORY, "Data");

    public static string VERSION_FILEPATH = Path.Combine(CACHE_ROOT_DIRECTORY, VERSION_FILENAME);
    public static string APP_IS_TEST_FILEPATH = Path.Combine(CACHE_ROOT_DIRECTORY, APP_IS_TEST_FILENAME);
    public static readonly string CACHE_GAME_DATA_FILEPATH = Path.Combine(CACHE_GAME_DATA_DIRECTORY, GAME_DATA_FILENAME);
    public static readonly string PB_CACHE_GAME_DATA_FILEPATH = Path.Combine(CACHE_GAME_DATA_DIRECTORY, "pb_"+GAME_DATA_FILENAME);
    /// <summary>
    /// This path is built under a folder named "data" in lowercase, a separate string from the
    /// "Data" folder used by CACHE_GAME_DATA_DIRECTORY.
    /// </summary>
    public static string CACHE_REMOTE_CONFIG_FILE = Path.Combine(Path.Combine(CACHE_ROOT_DIRECTORY, "data"), "remote.data");
    public static readonly string CACHE_LEVELDATA_ROOT = Path.Combine(CACHE_GAME_DATA_DIRECTORY, LEVELDATA_DIRECTORY_NAME);

    /// <summary>
    /// The path is based on the process's current directory, which points into the project folder
    /// when running in the editor. That is why InitDirecory creates RES_LEVELSDATA_ROOT only in the
    /// editor.
    /// </summary>
    public static readonly string RES_ROOT = Path.Combine(Path.Combine(Environment.CurrentDirectory, "Assets"), "Resources");
    public static readonly string RES_LEVELSDATA_ROOT = Path.Combine(RES_ROOT, LEVELDATA_DIRECTORY_NAME);
    public static readonly string RES_GAME_FILEPATH = Path.Combine(RES_ROOT, GAME_FILENAME);
    /// <summary>
    /// For example, this gives &lt;project&gt;/Assets/Resources/game.bytes, the same path as
    /// RES_GAME_FILEPATH with the .bytes extension added.
    /// </summary>
    public static readonly string RES_GAME_FILENAME_WITHEXTENSION = RES_GAME_FILEPATH + RES_FILE_EXTENSION;
    public static readonly string PB_RES_GAME_FILEPATH = Path.Combine(RES_ROOT, "pb_"+GAME_FILENAME);
    public static readonly string PB_RES_GAME_FILENAME_WITHEXTENSION = PB_RES_GAME_FILEPATH + RES_FILE_EXTENSION;
    public static readonly string RES_DATA_FILEPATH_WITHEXTENSION = Path.Combine(RES_ROOT, DATA_FILENAME) + RES_FILE_EXTENSION;
    public static readonly string CACHE_DATA_FILEPATH = Path.Combine(CACHE_GAME_DATA_DIRECTORY, DATA_FILENAME) + CACHE_FILE_EXTENSION;
    public static readonly string PB_RES_DATA_FILEPATH_WITHEXTENSION = Path.Combine(RES_ROOT, "pb_"+DATA_FILENAME) + RES_FILE_EXTENSION;
    public static readonly string PB_CACHE_DATA_FILEPATH = Path.Combine(CACHE_GAME_DATA_DIRECTORY, "pb_" +DATA_FILENAME) + CACHE_FILE_EXTENSION;
   


    /// <summary>
    /// Returns only the bare name "data", with no folder and no extension.
    /// </summary>
    public static string RES_SERVERDATA_FILEPATH
    {
        get
        {
            return PathHelper.DATA_FILENAME;
        }
    }

    /// <summary>
    /// 缓存关卡文件完整路径
    /// </summary>
    public static string GetCacheLevelPathName(string gameType,int sectionId)
    {
        // For example, ("Blendoku", 3) gives
        // <persistent>/Data/leveldata/blendoku/blendoku_section_3.data.
        return Path.Combine(CACHE_LEVELDATA_ROOT, GetLevelFileName(gameType, sectionId)) + CACHE_FILE_EXTENSION;
    }
    /// <summary>
    /// 资源文件关卡文件完整路径
    /// </summary>
    public static string GetResourceLevelPathName(string gameType, int sectionId)
    {
        // Unlike the cache path, no extension is added. For example, ("Blendoku", 3) gives
        // <project>/Assets/Resources/leveldata/blendoku/blendoku_section_3.
        return Path.Combine(RES_LEVELSDATA_ROOT, GetLevelFileName(gameType, sectionId));
    }

    /// <summary>
    /// 获取关卡文件名
    /// </summary>
    private static string GetLevelFileName(string gameType, int sectionId)
    {
        // The game type is lower-cased in both the folder and the file name. A null gameType
        // throws here.
        return Path.Combine(gameType.ToLower(), gameType.ToLower() + "_section_" + sectionId);
    }

    /// <summary>
    /// The checks run from the root down to leveldata, and each folder is created only when it is
    /// missing. This means the method can be called again without harm.
    /// </summary>
    public static void InitDirecory()
    {
        if (!Directory.Exists(CACHE_ROOT_DIRECTORY))
        {
            Directory.CreateDirectory(CACHE_ROOT_DIRECTORY);
        }

        if (!Directory.Exists(CACHE_GAME_DATA_DIRECTORY))
        {
            Directory.CreateDirectory(CACHE_GAME_DATA_DIRECTORY);
        }

        if (!Directory.Exists(CACHE_LEVELDATA_ROOT))
        {
            Directory.CreateDirectory(CACHE_LEVELDATA_ROOT);
        }
        if (Application.isEditor)
        {
            if (!Directory.Exists(RES_LEVELSDATA_ROOT))
            {
                Directory.CreateDirectory(RES_LEVELSDATA_ROOT);
            }
        }
    }

    /// <summary>
    /// Returns a multi-line text dump of the main names and paths, with one "label:value" line per
    /// entry.
    /// </summary>
    public static string ToReadable()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(string.Format("VERSION_FILENAME(版本号文件名):{0}\n", VERSION_FILENAME));
        sb.Append(string.Format("GAME_FILENAME(game配置文件名):{0}\n", GAME_FILENAME));
        sb.Append(string.Format("SECTIONS_FILENAME(sectins目录名):{0}\n", SECTIONS_DIRECTORY_NAME));
        sb.Append(string.Format("LEVELDATA_DIRECTORY_NAME(leveldata目录名):{0}\n", LEVELDATA_DIRECTORY_NAME));
        sb.Append(string.Format("FILE_EXTENSION(文件后缀名):{0}\n", CACHE_FILE_EXTENSION));
        sb.Append(string.Format("GAME_DATA_FILENAME(game 文件名):{0}\n", GAME_DATA_FILENAME));
        sb.Append(string.Format("CACHE_ROOT_DIRECTORY(持久化数据跟目录):{0}\n", CACHE_ROOT_DIRECTORY));
        sb.Append(string.Format("CACHE_GAME_DATA_DIRECTORY(持久化数据目录):{0}\n", CACHE_GAME_DATA_DIRECTORY));
        sb.Append(string.Format("CACHE_GAME_DATA_FILEPATH(持久化数据game.data文件路径):{0}\n", CACHE_GAME_DATA_FILEPATH));
        sb.Append(string.Format("CACHE_LEVELS_PATH(持久化leveldata目录):{0}\n", CACHE_LEVELDATA_ROOT));
        sb.Append(string.Format("RES_GAME_FILEPATH(resource中game文件目录):{0}\n", RES_GAME_FILEPATH));
        return sb.ToString();
    }

    public static string GetFileNameFromUrl(string url)
    {
        try
        {
            int startPoint = url.LastIndexOf('/') + 1;
            return url.Substring(startPoint, url.Length - startPoint);
        }
        catch (Exception e)
        {
            LogUtil.LogError("从url[" + url + "]中获取文件名异常");
            throw e;
        }
    }

    public static string GetFileNameWithoutExtensionFromUrl(string url)
    {
        // Returns the URL's last segment joined under a relative "leveldata" folder, such as
        // leveldata/b1. No extension is added.
        return Path.Combine(LEVELDATA_DIRECTORY_NAME, GetFileNameFromUrl(url));
    }

    public static string GetResFileNameFromUrl(string url)
    {
        return GetFileNameFromUrl(url) + RES_FILE_EXTENSION;
    }

    public static string GetCacheFileNameFromUrl(string url)
    {
        return GetFileNameFromUrl(url) + CACHE_FILE_EXTENSION;
    }

    public static string GetResFullNameFromUrl(string url)
    {
        return Path.Combine(RES_LEVELSDATA_ROOT, GetResFileNameFromUrl(url));
    }

    public static string GetCacheFullNameFromUrl(string url)
    {
        return Path.Combine(CACHE_LEVELDATA_ROOT, GetCacheFileNameFromUrl(url));
    }
}
