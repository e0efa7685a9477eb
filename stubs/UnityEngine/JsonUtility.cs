// Stand-in for Unity's engine: JsonUtility, by Unity's rules (public and [SerializeField] fields of
// serializable types, no properties, no dictionaries), written over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        /// <summary>
        /// Malformed JSON makes this throw Newtonsoft.Json's exceptions, where Unity's JsonUtility
        /// throws ArgumentException.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (CanSerialize(f.FieldType, true)) members.Add(f);
                    }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                Type type = ((FieldInfo)member).FieldType;
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                    p.ValueProvider = new EmptyForNull(p.ValueProvider, type);
                return p;
            }

            /// <summary>As Unity writes it, a null array or List is written as an empty one.</summary>
            sealed class EmptyForNull : IValueProvider
            {
                readonly IValueProvider inner;
                readonly Type type;

                public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

                public object GetValue(object target)
                {
                    return inner.GetValue(target) ?? (type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                }

                public void SetValue(object target, object value) { inner.SetValue(target, value); }
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }

            static bool CanSerialize(Type t, bool allowCollection)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (allowCollection && t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
                if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return CanSerialize(t.GetGenericArguments()[0], false);
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsValueType && t.Namespace == "UnityEngine") return true;
                // A field whose type is a [Serializable] class or struct is kept only when that
                // type is declared in this stub's own assembly, whereas Unity serializes such
                // fields whatever assembly declares the type, so user-defined serializable classes
                // are skipped here.
                return t.IsSerializable && !t.IsAbstract && !t.IsInterface && t.Assembly == typeof(Object).Assembly;
            }
        }
    }
}
