/*
 * Tracks the active scene, times each stay in a game scene for analytics, and wraps scene loading
 * with loading and home views. Initialize subscribes to Unity's scene events. An active-scene
 * change records the name and starts a timer, an unload reports the elapsed time, and each load
 * dispatches a UI event that this class also handles to keep one EventSystem and one
 * AudioListener. The static Is helpers classify scenes by name, and every other non-empty name
 * counts as a game scene.
 */
using Pelvavik;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Umeng;

public class PelvavikSceneManager : BaseMonoSingleton<PelvavikSceneManager>
{
    /// <summary>
    /// Name of the current active scene, set on each active-scene change; it is null before the
    /// first change, which makes IsGame false.
    /// </summary>
    private static string activeSceneName;

    /// <summary>
    /// Real-time stamp of entering a game scene, read when leaving it.
    /// </summary>
    private float enterTime;

    public static float t = 0;

    /// <summary>
    /// Each call adds another set of handlers, so calling it twice would double every event and
    /// report.
    /// </summary>
    public void Initialize()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        SceneManager.sceneUnloaded += SceneManager_sceneUnloaded;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_OnLoad_GameScene, OnLoadedScene);
    }

    private void SceneManager_sceneUnloaded(Scene arg0)
    {
        // Checks the last recorded active scene rather than the unloaded scene passed in, and
        // reports nothing while the game type is unknown.
        if (IsGame() && LevelManager.gameType != GameType.UNKNOW)
        {
            OnLeaveGameScene(activeSceneName, LevelManager.gameType);
        }
    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        activeSceneName = arg1.name;
        if (IsGame() && LevelManager.gameType != GameType.UNKNOW)
        {
            OnEnterGameScene(activeSceneName, LevelManager.gameType);
        }
    }

    private void OnLoadedScene(HUIEvent hUIEvent)
    {
        if (hUIEvent.m_eventParams.isGameScene)
        {
            disableSingleComponent();
        }
    }

    private void OnEnterGameScene(string sceneName, GameType gameType)
    {
        LogUtil.LogError("OnEnterGameScene:" + sceneName + "  " + gameType);
        enterTime = Time.realtimeSinceStartup;
    }

    private void OnLeaveGameScene(string sceneName, GameType gameType)
    {
        LogUtil.LogError("OnLeaveGameScene:" + sceneName + "  " + gameType);
        // Elapsed real seconds since entering; for example, entering at 120.5 and leaving at 300.0
        // reports 179.5.
        var usetime = Time.realtimeSinceStartup - enterTime;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("from", LevelManager.gameType.ToString());
        // The time goes to the first analytics event as a string and to the second as a float.
        dic.Add("time", usetime + string.Empty);
        Analytics.Event("gamemode_usage", dic);
        var id = (int)enFirebase.PassMode;
        var dic2 = new Dictionary<string, object>();
        dic2.Add("from", LevelManager.gameType.ToString());
        dic2.Add("time", usetime);
        PbAnalytics.LogAppEvent((enFirebase)id, dic2);
    }

    /// <summary>
    /// 当一个场景加载完成，这个脚本存在的情况下，判断该场景中系统组件。
    /// </summary>
    private void disableSingleComponent()
    {
        // Keeps the first EventSystem in the returned array and deactivates the GameObjects of the
        // rest, along with everything else on those objects.
        EventSystem[] es = GameObject.FindObjectsOfType<EventSystem>();
        if (es.Length > 1)
        {
            for (int i = 1; i < es.Length; i++)
            {
                es[i].gameObject.SetActive(false);
            }
        }

        // Extra listeners are only disabled, so their GameObjects stay active.
        AudioListener[] audioListeners = GameObject.FindObjectsOfType<AudioListener>();

        if (audioListeners.Length > 1)
        {
            for (int i = 1; i < audioListeners.Length; i++)
            {
                audioListeners[i].enabled = false;
            }
        }
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        stUIEventParams param = new stUIEventParams();
        // Reads activeSceneName, which reflects the last active-scene change rather than the
        // loaded scene arg0.
        param.isGameScene = IsGame();
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_OnLoad_GameScene, param);
    }

    public static void LoadScene(string sceneName, Action callback = null)
    {
        // The load finishes in a later frame, so the callback runs before the new scene is in
        // place.
        SceneManager.LoadScene(sceneName);
        if (callback != null)
            callback();
    }

    public static void LoadSceneAsync(string sceneName, bool showLoading = true, Action callback = null)
    {
        MonoSingleton<PelvavikSceneManager>.Instance.StartCoroutine(_LoadSceneAsync(sceneName, showLoading, callback));
    }

    private static IEnumerator _LoadSceneAsync(string sceneName, bool showLoading, Action callback = null)
    {
        // Waits one frame before the loading view is pushed.
        yield return 0;
        Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Push(new SceneLoadingContext());
        var operation = SceneManager.LoadSceneAsync(sceneName);
        // Yielding the operation resumes once the scene has loaded; then the loading view is
        // removed and the callback runs.
        yield return operation;
        Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop(UIType.SceneLoadingView, true);
        if (callback != null)
            callback();
    }

    public static void DelayLoadToHome(float time, bool showHomeView = true, Action callback = null)
    {
        MonoSingleton<PelvavikSceneManager>.Instance.StartCoroutine(_DelayLoadToHome(time, showHomeView, callback));
    }

    private static IEnumerator _DelayLoadToHome(float time, bool showHomeView = true, Action callback = null)
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the delay indefinitely.
        yield return new WaitForSeconds(time);
        yield return SceneManager.LoadSceneAsync("Home");
        if (showHomeView)
        {
            // HomeContext is pushed only after the Home scene has finished loading.
            Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Push(new HomeContext());
        }
        if (callback != null)
            callback();
    }

    public static bool IsHome()
    {
        return activeSceneName == "Home";
    }

    public static bool IsHome(string sceneName)
    {
        return sceneName == "Home";
    }

    public static bool IsLauncher()
    {
        return activeSceneName == "GameLauncher";
    }

    public static bool IsLauncher(string sceneName)
    {
        return sceneName == "GameLauncher";
    }

    public static bool IsLoading()
    {
        return activeSceneName == "Loading";
    }

    public static bool IsLoading(string sceneName)
    {
        return sceneName == "Loading";
    }

    public static bool IsGame()
    {
        return IsGame(activeSceneName);
    }

    public static bool IsGame(string sceneName)
    {
        // Any non-empty name other than Home, GameLauncher and Loading counts as a game scene; a
        // null or empty name does not.
        return !string.IsNullOrEmpty(sceneName) && !IsHome(sceneName) && !IsLauncher(sceneName) && !IsLoading(sceneName);
    }
}
