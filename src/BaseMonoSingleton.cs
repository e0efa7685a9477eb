using UnityEngine;

/// <summary>
/// MonoSingleton with the project's start-up hooks: onAwake runs inside Awake, so whatever it sets
/// is ready as soon as Instance first returns.
/// </summary>
public class BaseMonoSingleton<T> : MonoSingleton<T> where T : MonoBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        onAwake();
    }

    protected virtual void onAwake()
    {
    }

    public virtual void Initialize()
    {
    }

    protected void LogError(string message)
    {
        PelvavikLog.LogError(message, this);
    }
}
