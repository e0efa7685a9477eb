// Stand-in for Unity's engine: running coroutines (stepped by Host each frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Step(co);
            return co;
        }

        internal static IEnumerator CallByName(MonoBehaviour owner, string methodName, object value)
        {
            MethodInfo m = Messages.FindForSend(owner.GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return (IEnumerator)Messages.Invoke(owner, m, m.GetParameters().Length == 0 ? null : new[] { value });
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_All)
                if (co.m_Owner == (object)owner && !co.m_Done && match(co)) co.m_Done = true;
        }

        /// <summary>Runs the coroutine until its next yield.</summary>
        static void Step(Coroutine co)
        {
            co.m_SteppedFrame = Time.frameCount;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; break; }
                if (co.m_Done) break;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.m_ResumeTime = Time.time + w.m_Seconds;
                co.m_Wait = y;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.m_SteppedFrame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_ResumeTime;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        /// <summary>Resumes every coroutine whose wait is over (endOfFrame: those waiting for it).</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour owner;
            public string name;
            public float time;
            public bool cancelled;
        }

        static readonly List<Entry> s_List = new List<Entry>();

        internal static void Clear() { s_List.Clear(); }

        internal static void Add(MonoBehaviour owner, string name, float delay)
        {
            s_List.Add(new Entry { owner = owner, name = name, time = Time.time + delay });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_List)
                if (e.owner == owner && e.name == name) e.cancelled = true;
        }

        /// <summary>Calls the invokes that are due (private methods too).</summary>
        internal static void Run()
        {
            foreach (Entry e in s_List.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.time < e.time) continue;
                e.cancelled = true;
                MethodInfo m = Messages.Find(e.owner.GetType(), e.name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(e.owner, m, null);
            }
            s_List.RemoveAll(x => x.cancelled);
        }
    }
}
