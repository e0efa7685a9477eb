// Stand-in for Unity's engine: the player loop. Host drives frames on a simulated clock (1/60 s),
// keeps every object, sends the script messages and builds scenes from the scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        const float FrameTime = 1f / 60f;

        /// <summary>Scene name -> builder that creates that scene's root objects (start/Scenes.cs fills it).</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>Resources path -> builder that gives the placeholder prefab loaded from there its content.</summary>
        public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();

        /// <summary>Every log line since the last Reset ("Error: ...", "Warning: ...", "Exception: ..." or plain).</summary>
        public static readonly List<string> Log = new List<string>();

        internal static GameObject s_NewComponentOwner;
        internal static int s_Building;
        static List<Component> s_DeferredFills;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static float s_FixedAccumulator;

        // ---- frames ----

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            SceneManager.LoadPending();
            Time.frameCount++;
            // Every frame lasts exactly 1/60 s of simulated time, unlike Unity, whose frame and
            // realtime values come from the real clock.
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            s_FixedAccumulator += Time.deltaTime;
            if (Time.fixedDeltaTime > 0f)
            {
                float dt = Time.deltaTime;
                while (s_FixedAccumulator >= Time.fixedDeltaTime)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    SendToStarted("FixedUpdate");
                }
                Time.deltaTime = dt;
            }

            // Start runs here, after the fixed steps, so a script started this frame gets its
            // first FixedUpdate only in the next frame, while Unity calls Start before a script's
            // first FixedUpdate.
            RunStarts();
            SendToStarted("Update");
            Invokes.Run();
            Coroutines.Resume(false);
            SceneManager.StepAsync();
            SendToStarted("LateUpdate");
            Coroutines.Resume(true);
            ProcessDestroyQueue();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until done() is true (checked before each) or maxSeconds pass.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        /// <summary>Loads the first scene at once (as the player does at launch).</summary>
        public static void LoadFirstScene(string name) { SceneManager.LoadNow(name, LoadSceneMode.Single); }

        /// <summary>Destroys every object, resets the clock, input and scene, and points the data folder
        /// (Application.persistentDataPath, PlayerPrefs) at dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_ScriptableObjects) so.m_Destroyed = true;
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_ScriptableObjects.Clear();
            s_DestroyQueue.Clear();
            Coroutines.s_All.Clear();
            Invokes.Clear();
            s_Building = 0;
            s_DeferredFills = null;
            s_FixedAccumulator = 0f;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Reset();
            Random.Reset();
            Resources.ClearCache();
            SceneManager.Reset();
            Application.SetDataPath(dataPath);
            PlayerPrefs.Load();
            Log.Clear();
        }

        /// <summary>Sends OnApplicationFocus(focus) to the active scripts.</summary>
        public static void Focus(bool focus) { SendToLive("OnApplicationFocus", focus); }

        /// <summary>The app to (true) or from the background, as Android's player tells the active scripts:
        /// OnApplicationFocus(false) then OnApplicationPause(true), and on return the reverse.</summary>
        public static void Pause(bool pause)
        {
            if (pause) Focus(false);
            SendToLive("OnApplicationPause", pause);
            if (!pause) Focus(true);
        }

        /// <summary>Sends OnApplicationQuit to the active scripts, as the player does when it exits.</summary>
        public static void Quit() { SendToLive("OnApplicationQuit"); }

        static void SendToLive(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.IsLive) Messages.Send(mb, message, args);
        }

        static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.IsLive) continue;
                var m = Messages.Find(mb.GetType(), message, 0);
                if (m != null) Messages.Invoke(mb, m, null);
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.IsLive) continue;
                mb.m_Started = true;
                object r = Messages.Send(mb, "Start");
                if (r is IEnumerator routine) Coroutines.Start(mb, routine, "Start");
            }
        }

        // ---- log ----

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string line = type == LogType.Log ? text
                : type == LogType.Warning ? "Warning: " + text
                : type == LogType.Exception ? "Exception: " + text
                : "Error: " + text;
            Log.Add(line);
            Console.WriteLine(line);
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            go.m_Scene = SceneManager.s_LoadingScene ?? SceneManager.s_Active;
            s_Objects.Add(go);
        }

        internal static void RegisterScriptableObject(ScriptableObject so) { s_ScriptableObjects.Add(so); }

        /// <summary>Scene objects (not prefab assets), live or inactive, not destroyed.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.RootIsAsset) yield return go;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                    if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
                yield break;
            }
            foreach (GameObject go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_Transform.m_Parent != null || go.m_Scene != t.m_GameObject.m_Scene) continue;
                if (go.m_Transform == t) return i;
                i++;
            }
            return 0;
        }

        internal static GameObject NewPlaceholder(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.m_Placeholder = true;
            if (parent != null) go.m_Transform.SetParent(parent, false);
            return go;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceWithRect(go);
                return go.m_Transform;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type.Name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !HasComponent(go, rc.m_Type0)) AddComponent(go, rc.m_Type0);
            GameObject previous = s_NewComponentOwner;
            s_NewComponentOwner = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { s_NewComponentOwner = previous; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (s_DeferredFills != null)
            {
                Serialized.Fill(c, false);
                s_DeferredFills.Add(c);
            }
            else Serialized.Fill(c, go.m_Placeholder || s_Building > 0);
            if (s_Building == 0 && go.IsLive) AwakeAndEnable(c);
            return c;
        }

        static bool HasComponent(GameObject go, Type t)
        {
            foreach (Component c in go.m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) return true;
            return false;
        }

        static void ReplaceWithRect(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.localPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        /// <summary>Registers a clone's component (Instantiate).</summary>
        internal static void AddBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        // ---- lifecycle ----

        /// <summary>Awake and OnEnable for what in go's hierarchy became active.</summary>
        internal static void Activate(GameObject go)
        {
            if (s_Building > 0 || !go.IsLive) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive) return;
                if (!c.m_Destroyed) AwakeAndEnable(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_Parent == go.m_Transform) Activate(child.m_GameObject);
        }

        static void AwakeAndEnable(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
            {
                mb.m_OnEnableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        /// <summary>OnDisable for what in go's hierarchy was enabled; its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Coroutines.Stop(mb, x => true);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Messages.Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Deactivate(child.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || s_Building > 0 || mb.m_Destroyed || (object)mb.m_GameObject == null) return;
            if (!mb.m_GameObject.IsLive) return;
            if (mb.m_Enabled) AwakeAndEnable(mb);
            else if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            var due = new List<Object>();
            s_DestroyQueue.RemoveAll(e =>
            {
                if (e.Value > Time.time) return false;
                due.Add(e.Key);
                return true;
            });
            foreach (Object o in due) if (!o.m_Destroyed) DestroyNow(o);
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.IsLive) Deactivate(go);
                SendDestroy(go);
                Transform p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, x => true);
                    if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Messages.Send(mb, "OnDisable"); }
                    if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Send(obj, "OnDisable");
                    Messages.Send(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) SendDestroy(child.m_GameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        // ---- scenes ----

        /// <summary>Destroys the root objects that are not DontDestroyOnLoad.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in SceneObjects())
                if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        /// <summary>Builds a scene from the table, then wakes its objects (Awake, OnEnable).</summary>
        internal static void BuildScene(string name)
        {
            Action builder;
            if (!Scenes.TryGetValue(name, out builder))
            {
                // Unity logs an error and loads nothing for a scene missing from its build list;
                // here only a warning is logged, and no objects are built.
                Debug.LogWarning("Scene '" + name + "' is not in the scene table; it loads empty.");
                return;
            }
            int before = s_Objects.Count;
            RunBuilder(builder);
            foreach (GameObject go in s_Objects.GetRange(before, s_Objects.Count - before).ToArray()) Activate(go);
        }

        /// <summary>Runs a Host.Prefabs builder on a placeholder prefab.</summary>
        internal static void BuildPrefab(string path, GameObject prefab)
        {
            Action<GameObject> builder;
            if (Prefabs.TryGetValue(path, out builder)) RunBuilder(() => builder(prefab));
        }

        /// <summary>Runs a scene or prefab builder; the references of the components it adds are filled
        /// after it (only the fields it left null), then the objects may wake.</summary>
        static void RunBuilder(Action builder)
        {
            s_Building++;
            List<Component> outer = s_DeferredFills;
            var fills = s_DeferredFills = new List<Component>();
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_DeferredFills = outer; }
            try
            {
                foreach (Component c in fills) if (!c.m_Destroyed) Serialized.Fill(c, true);
            }
            finally { s_Building--; }
        }
    }
}
