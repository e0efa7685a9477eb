// Stand-in for Unity's engine: Application (an Android player whose data folder a setting can move).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>
        /// Fixed here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.puzzles"; } }
        public static string productName { get { return "Puzzles"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The data folder: Host.Reset's path, else env UNITY_DATA_PATH, else ./data.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity picks this folder by platform and app; here it is chosen on first read and
                // created.
                if (s_PersistentDataPath == null)
                {
                    string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "data");
                    SetDataPath(p);
                }
                return s_PersistentDataPath;
            }
        }

        internal static void SetDataPath(string path)
        {
            s_PersistentDataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(s_PersistentDataPath);
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// Only logs; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11,
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        English = 10, ChineseSimplified = 40,
    }
}
