// Stand-in for UnityEngine's JsonUtility (Unity is not here): Newtonsoft.Json with Unity's field rules (public or [SerializeField], no properties).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Maps Unity's JSON calls onto Newtonsoft.Json: the nested resolver picks the fields that are
    /// written and read, and creates instances of classes without a parameterless constructor
    /// without running any constructor. FromJson builds the target itself, through that resolver's
    /// creator or Activator, then populates it from the parsed object, as FromJsonOverwrite does
    /// with an existing object. Both use the shared settings, whose Error handler marks errors
    /// raised while populating as handled rather than throwing them. ToJson uses separate settings
    /// without that handler.
    /// </summary>
    public static class JsonUtility
    {
        // Fields Unity serializes: instance, public or [SerializeField], not [NonSerialized], of a serializable type.
        // Asset references (Object types that are not scene objects) travel by their name.
        sealed class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                if (typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(GameObject))
                {
                    list.Add(t.GetProperty("name"));
                    return list;
                }
                var chain = new List<Type>();
                for (var b = t; b != null && b != typeof(object) && !(b.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(b)); b = b.BaseType) chain.Insert(0, b);
                foreach (var b in chain)
                    foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType, 0))
                            list.Add(f);
                return list;
            }

            // Like Unity, an object without a parameterless constructor is made without running one.
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.OverrideCreator = null;
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                }
                return c;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }

            static bool Serializable(Type t, int depth)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (typeof(Object).IsAssignableFrom(t)) return !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);
                if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), 1);
                if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], 1);
                if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
                return t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine";
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
            Error = (s, e) => e.ErrorContext.Handled = true,
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, obj.GetType(), new JsonSerializerSettings
            {
                ContractResolver = settings.ContractResolver, ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Culture = settings.Culture, Formatting = prettyPrint ? Formatting.Indented : Formatting.None,
            });
        }

        static JObject Parse(string json)
        {
            try
            {
                var t = JToken.Parse(json);
                if (t is JObject o) return o;
            }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            throw new ArgumentException("JSON must represent an object type.");
        }

        public static T FromJson<T>(string json)
        {
            var type = typeof(T);
            if (string.IsNullOrEmpty(json)) return default;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var o = Parse(json);
            object target = settings.ContractResolver.ResolveContract(type) is JsonObjectContract c && c.DefaultCreator != null ? c.DefaultCreator() : Activator.CreateInstance(type, true);
            JsonSerializer.Create(settings).Populate(o.CreateReader(), target);
            return (T)target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            JsonSerializer.Create(settings).Populate(Parse(json).CreateReader(), objectToOverwrite);
        }
    }
}
