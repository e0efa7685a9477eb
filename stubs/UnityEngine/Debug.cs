// Stand-in for Unity's engine: Debug (log lines go to the console and to Host.Log).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, whereas Unity gives true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Host.Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Host.Write(LogType.Log, message); }
        public static void LogWarning(object message) { Host.Write(LogType.Warning, message); }
        public static void LogError(object message) { Host.Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Host.Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Host.Write(LogType.Exception, exception); }

        public static void Assert(bool condition) { if (!condition) Host.Write(LogType.Assert, "Assertion failed"); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
