using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen of the GameLauncher scene. GameLauncher and PatchManager report each launch
/// step with its percent, and the view is hidden once Home has loaded, so it outlives the launcher
/// scene.
/// </summary>
public class LauncherView : MonoBehaviour
{
    public static LauncherView Instance;

    public Text txtProgress;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Shows the step text followed by its percent, e.g. "加载中 5%".
    /// </summary>
    public static void SetProgress(string text, int percent)
    {
        Instance.txtProgress.text = string.Format("{0} {1}%", text, percent);
        Debug.Log("[Launcher] " + Instance.txtProgress.text);
    }

    /// <summary>
    /// Shows the step, then calls onDone after delay seconds.
    /// </summary>
    public static void SetProgress(string text, int percent, float delay, Action onDone)
    {
        SetProgress(text, percent);
        Instance.StartCoroutine(Instance.CallLater(delay, onDone));
    }

    private IEnumerator CallLater(float delay, Action onDone)
    {
        yield return new WaitForSeconds(delay);
        if (onDone != null)
            onDone();
    }
}
