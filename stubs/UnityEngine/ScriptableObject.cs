// Stand-in for Unity's engine: ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, no CreateInstance overload takes a class name.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            Serialized.Fill(so, false);
            Host.RegisterScriptableObject(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }
}
