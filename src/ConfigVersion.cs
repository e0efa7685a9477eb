/*
 * Holds a pair of config version numbers, game and server, and stores them as UTF-8 text of the
 * form "game|server". Initialize compares the pair in the cache with the pair shipped as a
 * resource, and deletes the cache file when the resource is ahead; it runs at most once per
 * process. GetConfigVersion reads the pair through ResourceLoader. Save writes ToString back to
 * the Resources asset in the editor, or to the cache file on a device, in the same text form the
 * parser reads.
 */
using System;
using System.IO;
using System.Text;
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ConfigVersion
{
    [ProtoMember(1)]
    public int GameConfigVersion;
    
    [ProtoMember(2)]
    public int ServerConfigVersion;

    private const string FileName = "configversion";
    private const string ResFileExtension = ".bytes";
    private const string CacheFileExtension = ".data";

    private static bool _isInitialized = false;

    private static readonly string EditorResFullname =
        Path.Combine(Path.Combine(Application.dataPath, "Resources"), FileName + ResFileExtension);
    private static readonly string CacheFullname =
        Path.Combine (Path.Combine (Application.persistentDataPath, "Data"), FileName + CacheFileExtension);

    /// <summary>
    /// Expects at least two '|' separated integers. Empty pieces are dropped, so "3||4" parses as 3
    /// and 4. Convert.ToInt32 throws on non-numeric text.
    /// </summary>
    private static ConfigVersion StringToConfigVersion(string strCv)
    {
        if (string.IsNullOrEmpty(strCv))
            return null;
        var cv = new ConfigVersion();
        var parse = strCv.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        cv.GameConfigVersion = Convert.ToInt32(parse[0]);
        cv.ServerConfigVersion = Convert.ToInt32(parse[1]);
        return cv;
    }

    private static ConfigVersion BytesToConfigVersion(byte[] data)
    {
        if (data == null || data.Length <= 0)
            return null;
        var strCv = Encoding.UTF8.GetString(data);
        return StringToConfigVersion(strCv);
    }

    public static void Initialize()
    {
        // The guard flag is set before any loading, so a run that fails or returns early is never
        // retried.
        if (_isInitialized)
            return;
        _isInitialized = true;
        var cacheBytes = MonoSingleton<ResourceLoader>.Instance.LoadConfigFromChache(FileName);
        var resBytes = MonoSingleton<ResourceLoader>.Instance.LoadConfigFromResource(FileName);
        if(cacheBytes == null || cacheBytes.Length <=0)
            return;
        ConfigVersion cacheCv = BytesToConfigVersion(cacheBytes);
        ConfigVersion resCv = BytesToConfigVersion(resBytes);
        if(cacheCv == null || resCv == null)
            return;
        // Either field being higher counts as newer. A resource "5|1" against a cache "4|9"
        // deletes the cache even though the server number went down.
        var isNewVersion = resCv.GameConfigVersion > cacheCv.GameConfigVersion ||
                           resCv.ServerConfigVersion > cacheCv.ServerConfigVersion;
        if(!isNewVersion)
            return;
        Debug.LogError("删除本地版本文件");
        try
        {
            File.Delete(CacheFullname);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    
    public void Save()
    {
        var str = ToString();
        File.WriteAllText(Application.isEditor ? EditorResFullname : CacheFullname, str);
    }

    public static ConfigVersion GetConfigVersion()
    {
        // With no bytes the result stays a fresh 0|0 instance. Any exception, including a parse
        // failure, yields null instead.
        var cv = new ConfigVersion();
        try
        {
            var bytes = MonoSingleton<ResourceLoader>.Instance.LoadConfig(FileName);
            if (bytes != null && bytes.Length > 0)
            {
                var str = Encoding.UTF8.GetString(bytes);
                cv = StringToConfigVersion(str);
            }
        }
        catch (Exception e)
        {
            LogUtil.LogError(e);
            return null;
        }
        return cv;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        var targetObj = obj as ConfigVersion;
        return targetObj != null
               && targetObj.GameConfigVersion == GameConfigVersion 
               && targetObj.ServerConfigVersion == ServerConfigVersion;
    }

    public override int GetHashCode()
    {
        // Example: 1|2 gives 397 ^ 2 = 399. unchecked lets the multiply wrap instead of throwing.
        return unchecked((GameConfigVersion * 397) ^ ServerConfigVersion);
    }

    public override string ToString()
    {
        return string.Format("{0}|{1}", GameConfigVersion, ServerConfigVersion);
    }
}
