// Stand-in for the Timer plug-in (a global Timer class): Timer.Register with Pause/Resume/Cancel,
// moved each frame by a hidden driver on a DontDestroyOnLoad object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> timers = new List<Timer>();
    static TimerDriver driver;

    readonly float duration;
    readonly Action onComplete;
    readonly Action<float> onUpdate;
    readonly bool isLooped;
    readonly bool useRealTime;
    readonly MonoBehaviour autoDestroyOwner;
    readonly bool hasOwner;
    float elapsed;
    bool isDone;

    public bool isPaused { get; private set; }

    Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool useRealTime, MonoBehaviour autoDestroyOwner)
    {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
        this.isLooped = isLooped;
        this.useRealTime = useRealTime;
        this.autoDestroyOwner = autoDestroyOwner;
        hasOwner = autoDestroyOwner != null;
    }

    /// <summary>
    /// Calls onComplete after duration seconds (again every duration when looped), onUpdate each
    /// frame with the seconds elapsed. A timer whose owner is destroyed ends without a call.
    /// </summary>
    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null,
        bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
    {
        if (driver == null)
        {
            timers.Clear();
            GameObject go = new GameObject("[Timer]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<TimerDriver>();
        }
        Timer timer = new Timer(duration, onComplete, onUpdate, isLooped, useRealTime, autoDestroyOwner);
        timers.Add(timer);
        return timer;
    }

    public void Cancel() { isDone = true; }

    public void Pause() { isPaused = true; }

    public void Resume() { isPaused = false; }

    void Tick()
    {
        if (isDone) return;
        if (hasOwner && autoDestroyOwner == null) { isDone = true; return; }
        if (isPaused) return;
        elapsed += useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (onUpdate != null) onUpdate(elapsed);
        if (elapsed >= duration)
        {
            if (onComplete != null) onComplete();
            if (isLooped) elapsed -= duration;
            else isDone = true;
        }
    }

    internal static void UpdateAll()
    {
        Timer[] now = timers.ToArray();
        for (int i = 0; i < now.Length; i++) now[i].Tick();
        timers.RemoveAll(t => t.isDone);
    }

    internal static void Forget(TimerDriver d)
    {
        if (driver == d) timers.Clear();
    }
}

internal class TimerDriver : MonoBehaviour
{
    void Update() { Timer.UpdateAll(); }

    void OnDestroy() { Timer.Forget(this); }
}
