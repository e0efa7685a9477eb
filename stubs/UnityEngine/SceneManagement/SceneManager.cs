// Stand-in for Unity's engine: SceneManager. A load destroys what is not DontDestroyOnLoad and builds
// the new scene from Host.Scenes; LoadScene takes effect at the start of the next frame, LoadSceneAsync
// over a few frames (held at 0.9 while allowSceneActivation is false).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single loading by name exists here: LoadSceneMode has no Additive. Unity's build-index
    /// overloads, SetActiveScene, GetSceneByName and UnloadSceneAsync are absent.
    /// </summary>
    public static class SceneManager
    {
        internal static string s_Active = "";
        internal static string s_LoadingScene;
        static string s_Pending;
        static LoadSceneMode s_PendingMode;
        static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending = sceneName;
            s_PendingMode = mode;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.m_Activate = () => LoadNow(sceneName, mode);
            s_AsyncOps.Add(op);
            return op;
        }

        internal static void Reset()
        {
            s_Active = "";
            s_LoadingScene = null;
            s_Pending = null;
            s_AsyncOps.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            LoadNow(name, s_PendingMode);
        }

        internal static void StepAsync()
        {
            foreach (AsyncOperation op in s_AsyncOps.ToArray())
            {
                if (op.m_Progress < 0.9f) op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
                if (op.m_Progress < 0.9f || !op.allowSceneActivation) continue;
                s_AsyncOps.Remove(op);
                op.m_Activate();
                op.Finish();
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            Debug.Log("[Scene] load " + name);
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                Host.DestroySceneObjects();
                if (old.IsValid()) sceneUnloaded?.Invoke(old);
                s_Active = name;
            }
            s_LoadingScene = name;
            try { Host.BuildScene(name); }
            finally { s_LoadingScene = null; }
            Scene loaded = new Scene(name);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, loaded);
            sceneLoaded?.Invoke(loaded, mode);
        }
    }
}
