using System.IO;

/// <summary>
/// File writes into the cache folders, creating a missing folder first.
/// </summary>
public static class FileHelper
{
    public static void WriteAllText(string path, string text)
    {
        CreateDirectory(path);
        File.WriteAllText(path, text);
    }

    public static void WriteAllBytes(string path, byte[] bytes)
    {
        CreateDirectory(path);
        File.WriteAllBytes(path, bytes);
    }

    /// <summary>
    /// Deletes the cached game data, level files and remote config, so the bundled data is used
    /// until the next update.
    /// </summary>
    public static void DeleteAllCacheFiles()
    {
        if (Directory.Exists(PathHelper.CACHE_GAME_DATA_DIRECTORY))
        {
            Directory.Delete(PathHelper.CACHE_GAME_DATA_DIRECTORY, true);
        }
        if (File.Exists(PathHelper.CACHE_REMOTE_CONFIG_FILE))
        {
            File.Delete(PathHelper.CACHE_REMOTE_CONFIG_FILE);
        }
    }

    private static void CreateDirectory(string path)
    {
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }
}
