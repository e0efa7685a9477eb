// Stand-in for Unity's engine: MonoBehaviour (coroutines and Invoke by name; messages are sent by Host).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

        /// <summary>Starts the named method (private too) as a coroutine.</summary>
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Coroutines.CallByName(this, methodName, value);
            if (routine == null) return null;
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        /// <summary>Calls the named method (private too) after time seconds.</summary>
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }

        /// <summary>Cancels this behaviour's pending invokes of the named method.</summary>
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
    }
}
