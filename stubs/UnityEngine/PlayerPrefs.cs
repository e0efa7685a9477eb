// Stand-in for Unity's engine: PlayerPrefs, kept in PlayerPrefs.json in the data folder and written on
// every change and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's PlayerPrefs is kept here, with no DeleteKey and no one-argument
    /// GetString. Unity writes to disk on Save or at quit, but here each setter and DeleteAll also
    /// rewrites the file at once.
    /// </summary>
    public static class PlayerPrefs
    {
        // values are stored with their kind: "i:12", "f:0.5", "s:text"
        static Dictionary<string, string> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get { if (s_Values == null) Load(); return s_Values; }
        }

        internal static void Load()
        {
            string p = FilePath;
            s_Values = File.Exists(p)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(p)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }

        static void Set(string key, string kind, string value)
        {
            Values[key] = kind + ":" + value;
            Save();
        }

        static string Get(string key, string kind)
        {
            string v;
            if (key == null || !Values.TryGetValue(key, out v) || !v.StartsWith(kind + ":")) return null;
            return v.Substring(2);
        }

        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "i");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "f");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }

        public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
