using System;
using System.Collections.Generic;

/// <summary>
/// Runs actions queued from any thread on the main thread, in the next Update.
/// </summary>
public class UnityMainThreadDispatcher : BaseMonoSingleton<UnityMainThreadDispatcher>
{
    private static readonly Queue<Action> actions = new Queue<Action>();

    public static void EnqueueAction(Action action)
    {
        lock (actions)
        {
            actions.Enqueue(action);
        }
    }

    void Update()
    {
        Action[] toRun;
        lock (actions)
        {
            if (actions.Count == 0)
                return;
            toRun = actions.ToArray();
            actions.Clear();
        }
        // Actions queued while these run wait for the next Update.
        foreach (var action in toRun)
        {
            action();
        }
    }
}
