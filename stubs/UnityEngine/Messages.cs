// Stand-in for Unity's engine: sending script messages (Awake, Update, ...) by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived instance method with that name and parameter count, private too.</summary>
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_Cache[key] = found;
            return found;
        }

        /// <summary>The parameterless overload first, else one taking the value.</summary>
        internal static MethodInfo FindForSend(Type type, string name, object value)
        {
            return Find(type, name, 0) ?? Find(type, name, 1);
        }

        /// <summary>Calls the message if the target has it; exceptions are logged as Unity does.</summary>
        internal static object Send(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null && args.Length > 0 && name.StartsWith("OnApplication")) m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            return Invoke(target, m, m.GetParameters().Length == 0 ? null : args);
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
