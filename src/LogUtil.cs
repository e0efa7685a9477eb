/*
 * Gates every log call on one rule: output reaches Unity's Debug only on a test client or when
 * logging is switched on.
 */
using System.IO;
using UnityEngine;
using System;

/// <summary>
/// 日志管理类
/// </summary>
public class LogUtil
{
    /// <summary>
    /// Read once in the static constructor from the test_log preference or from the presence of
    /// log.bin in persistent data. isLogOn updates this flag and the preference together.
    /// </summary>
    private static bool showLog;

    public static bool isLogOn
    {
        set
        {
            // Turning logging off clears the preference but leaves log.bin, so the next launch can
            // switch it back on.
            PlayerPrefs.SetInt("test_log",value ? 1 : 0);
            showLog = value;
        }
        get
        {
            return showLog;
        }
    }

    static LogUtil()
    {
        showLog = PlayerPrefs.GetInt("test_log",0) == 1 || File.Exists(Path.Combine(Application.persistentDataPath, "log.bin")) ;
    }

    public static void Log(object msg)
    {
        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.Log(msg);
        }
    }

    public static void Log(object msg, UnityEngine.Object context)
    {
        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.Log(msg, context);
        }
    }

    public static void LogError(object msg)
    {
        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogError(msg);
        }
    }

    public static void LogError(object msg, UnityEngine.Object context)
    {
        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogError(msg, context);
        }
    }

    public static void LogWarning(object msg)
    {
        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogWarning(msg);
        }
    }

    public static void LogException(Exception msg)
    {
        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogException(msg);
        }
    }
}
