// Stand-in for Unity's engine: Resources. A path names a file under Resources/ beside the program
// (src/Resources copied there) without its extension; such a file loads as a TextAsset. A GameObject
// with no file is a placeholder prefab (Host.Prefabs may give it content); other asset types are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Load gives null when no asset of the requested type sits at the path. Here a
    /// GameObject or plain Object request with no file gives a placeholder, and a ScriptableObject
    /// or other creatable type gives a new named instance, so a bad path rarely yields null.
    /// LoadAsync and LoadAll are absent.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { s_Cache.Clear(); }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string key = type.FullName + "|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached) return cached;
            Object result = null;
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                result = new TextAsset(File.ReadAllBytes(file), name);
            else if (type == typeof(Object) || type == typeof(GameObject))
                result = PlaceholderPrefab(path, name);
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                result = ScriptableObject.CreateInstance(type);
                result.name = name;
            }
            else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type != typeof(TextAsset)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                result = (Object)Activator.CreateInstance(type, true);
                result.name = name;
            }
            if (result != null) s_Cache[key] = result;
            return result;
        }

        static GameObject PlaceholderPrefab(string path, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.m_IsAsset = true;
            go.m_Placeholder = true;
            Host.BuildPrefab(path, go);
            return go;
        }
    }
}
