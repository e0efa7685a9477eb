// Stand-in for Unity's engine: what the deserializer would give a new component or asset.
// Serialized fields (public or [SerializeField]) that are still null get: "" for a string, an empty
// array or List, a new [Serializable] object; and, on placeholders and scene objects, engine references:
// a project component already in the scene, else a new placeholder child holding it, a new child for a
// GameObject, a new instance for an asset type (Sprite, Texture, ScriptableObject, ...).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialized
    {
        const int MaxDepth = 3;
        static int s_Depth;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Serialized instance fields through the class chain.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.Assembly == typeof(Object).Assembly && t.IsSerializable
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !t.IsGenericTypeDefinition && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>Fills target's null serialized fields; references only when asked (placeholders, scenes)
        /// and not deeper than a few nested fills.</summary>
        internal static void Fill(Object target, bool references)
        {
            s_Depth++;
            try { FillFields(target, target, references && s_Depth <= MaxDepth, 0); }
            finally { s_Depth--; }
        }

        static void FillFields(object obj, Object owner, bool references, int nesting)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    if (references && !f.IsDefined(typeof(HideInInspector), false)) v = MakeReference(t, f.Name, owner);
                }
                else if (nesting < MaxDepth && IsSerializableClass(t))
                {
                    v = Activator.CreateInstance(t, true);
                    FillFields(v, owner, references, nesting + 1);
                }
                if (v != null) f.SetValue(obj, v);
            }
        }

        static Object MakeReference(Type t, string name, Object owner)
        {
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) return null;
            Transform parent = owner is Component c ? c.transform : null;
            if (t == typeof(GameObject)) return parent == null ? null : Host.NewPlaceholder(name, parent);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (parent == null) return null;
                if (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine"))
                    foreach (Object found in Host.FindObjects(t, true)) return found;
                GameObject child = Host.NewPlaceholder(name, parent);
                return typeof(Transform).IsAssignableFrom(t) ? child.transform : child.GetComponent(t);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(t);
                so.name = name;
                Fill(so, true);
                return so;
            }
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) return null;
            var asset = (Object)ctor.Invoke(null);
            asset.name = name;
            return asset;
        }
    }
}
