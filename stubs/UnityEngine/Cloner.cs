// Stand-in for Unity's engine: Instantiate. Copies a hierarchy with its components field by field,
// gives collections their own copies, and points references inside the copied hierarchy at the copies,
// the targets of an event's persistent listeners among them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform),
        };
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component comp) source = comp.gameObject;
            if ((object)source == null)
            {
                Object copy = original.ShallowCopy();
                copy.m_Name = original.name + "(Clone)";
                CopyCollections(copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                if (copy is ScriptableObject so) Host.RegisterScriptableObject(so);
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObject(source, map);
            root.m_Name = source.m_Name + "(Clone)";
            foreach (object o in new List<object>(map.Values))
                if (o is Component c && !(o is Transform)) CopyCollections(c, map, 0);

            Transform rt = root.m_Transform, st = source.m_Transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                root.m_Scene = parent.m_GameObject.m_Scene;
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
            }
            Host.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Placeholder = src.m_Placeholder;
            map[src] = go;
            var t = (Transform)src.m_Transform.ShallowCopy();
            t.m_GameObject = go;
            t.m_Parent = null;
            t.m_Children = new List<Transform>();
            go.m_Components[0] = t;
            go.m_Transform = t;
            map[src.m_Transform] = t;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                if (sc.m_Destroyed) continue;
                // Every field is copied here, public or private, serialized or not; Unity's
                // Instantiate copies only serialized fields and leaves the clone's other fields at
                // what its constructor and initializers give.
                var c = (Component)sc.ShallowCopy();
                c.m_GameObject = go;
                c.m_Awoken = c.m_OnEnableCalled = c.m_Started = false;
                go.m_Components.Add(c);
                map[sc] = c;
                if (c is MonoBehaviour mb) Host.AddBehaviour(mb);
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneObject(child.m_GameObject, map);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static FieldInfo[] AllFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !s_CoreTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string)) list.Add(f);
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        /// <summary>Remaps engine references through map and gives arrays, lists, sets, dictionaries and
        /// [Serializable] objects their own copies.</summary>
        static void CopyCollections(object obj, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in AllFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null || f.FieldType.IsValueType) continue;
                object nv = Copy(v, map, depth);
                if (!ReferenceEquals(nv, v)) f.SetValue(obj, nv);
            }
        }

        static bool IsClosure(object o)
        {
            return o.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false);
        }

        /// <summary>A listener with a fixed argument: the lambda's captured parts (and the scopes it
        /// nests in), pointed at the copies.</summary>
        static object CopyClosure(object closure, Dictionary<object, object> map, int depth)
        {
            object copy = s_MemberwiseClone.Invoke(closure, null);
            foreach (FieldInfo f in AllFields(copy.GetType()))
            {
                object v = f.GetValue(copy);
                if (v != null) f.SetValue(copy, IsClosure(v) ? CopyClosure(v, map, depth) : Copy(v, map, depth + 1));
            }
            return copy;
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v is Object)
            {
                object mapped;
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            // Plain delegates are carried over with their targets pointed at the copies; Unity
            // does not serialize C# delegate fields, so its Instantiate does not copy them.
            if (v is Delegate call && call.Target != null)
            {
                object target;
                if (call.Target is Object) { if (!map.TryGetValue(call.Target, out target)) return v; }
                else if (IsClosure(call.Target)) target = CopyClosure(call.Target, map, depth);
                else return v;
                return Delegate.CreateDelegate(call.GetType(), target, call.Method);
            }
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                if (copy.Rank == 1 && !copy.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++)
                    {
                        object e = copy.GetValue(i);
                        if (e is Object) copy.SetValue(Copy(e, map, depth), i);
                    }
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t, v);
                    for (int i = 0; i < list.Count; i++)
                        if (list[i] is Object || list[i] is Delegate) list[i] = Copy(list[i], map, depth);
                    return list;
                }
                // Dictionaries and sets are copied entry for entry, with the entries themselves
                // shared; Unity does not serialize these types, so after Instantiate such a field
                // holds only what the clone's own initializer gives.
                if (def == typeof(Dictionary<,>) || def == typeof(HashSet<>)) return Activator.CreateInstance(t, v);
            }
            // Nested [Serializable] objects are copied only five levels deep here; deeper ones
            // stay shared with the original.
            if (depth < 5 && Serialized.IsSerializableClass(t))
            {
                object copy = s_MemberwiseClone.Invoke(v, null);
                CopyCollections(copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
