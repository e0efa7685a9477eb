using UnityEngine;

/// <summary>
/// Log lines of the launcher and downloads, with the object they concern.
/// </summary>
public static class PelvavikLog
{
    public static void Log(string message, Object context)
    {
        Debug.Log(message, context);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static void LogError(string message, Object context)
    {
        Debug.LogError(message, context);
    }
}
