/*
 * A MonoBehaviour singleton that loads configuration bytes by name. It looks first for a .data
 * file under persistentDataPath/Data, and then for a TextAsset in Unity Resources. DATAFILE_ROOT
 * is set in onAwake, so cache reads must happen after the singleton has awoken.
 */
using System.IO;
using UnityEngine;
using DG.Tweening;


public class ResourceLoader : BaseMonoSingleton<ResourceLoader>
{
    public readonly string DATA_EXTENSION = ".data";
    public static string DATAFILE_ROOT = null;
    /// <summary>
    /// Until this runs, DATAFILE_ROOT is null, and building a cache path from it would throw.
    /// </summary>
    protected override void onAwake()
    {
        ResourceLoader.DATAFILE_ROOT = Path.Combine(Application.persistentDataPath, "Data");
    }

    private string getDataConfigFullName(string fileName)
    {
        return Path.Combine(DATAFILE_ROOT, fileName) + DATA_EXTENSION;
    }

    private string getDataConfigFileName(string fileName)
    {
        return fileName;
    }

    private string getLevelConfigFullName(string fileName)
    {
        return Path.Combine(Path.Combine(DATAFILE_ROOT, "leveldata"), fileName) + DATA_EXTENSION;
    }

    private string getLevelConfigFileName(string fileName)
    {
        return Path.Combine(Path.Combine(DATAFILE_ROOT, "leveldata"), fileName);
    }

    /// <summary>
    /// A missing or zero-length cache file falls through to Resources. If both sources come up
    /// empty, the error is logged and null or an empty array is returned, so callers must check the
    /// result.
    /// </summary>
    public byte[] LoadConfig(string fileName)
    {
        byte[] resultBytes = LoadConfigFromChache(fileName);
        if (resultBytes == null || resultBytes.Length <= 0)
        {
            resultBytes = LoadConfigFromResource(fileName);
        }
        if (resultBytes == null || resultBytes.Length <= 0)
        {
            Debug.LogError("ResourceLoader.LoadConfig failured:" + fileName);
        }
        return resultBytes;
    }

    public byte[] LoadConfigFromChache(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }
        string filePath = this.getDataConfigFullName(fileName);

        if (File.Exists(filePath))
        {
            return File.ReadAllBytes(filePath);
        }
        return null;
    }

    public byte[] LoadConfigFromResource(string filename)
    {
        // Resources.Load expects a path relative to a Resources folder without its extension. For
        // example, "game" finds game.bytes, while the cache lookup for the same name reads
        // Data/game.data.
        var request = Resources.Load<TextAsset>(filename);
        if (request)
        {
            return request.bytes;
        }
        return null;
    }
}
