// Stand-in for the Unity engine: JsonUtility (Unity's field rules, backed by Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // As Unity's: public and [SerializeField] fields (not [NonSerialized], not readonly), [Serializable] classes, lists,
    // arrays. An Object field is written as {"instanceID": n} (read back in the same run to the same object); a string
    // is loaded with Resources.Load(path, fieldType) (in a prefab file first a path in the prefab, when overwriting a
    // component first a path under it); a JSON object is a new ScriptableObject ("$type" may name a subclass, "name"
    // gives its name as a sub-asset's).
    public static class JsonUtility
    {
        static readonly Dictionary<int, WeakReference<Object>> s_Written = new Dictionary<int, WeakReference<Object>>();
        static Transform s_PrefabRoot;
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityResolver(), Converters = { new ObjectConverter() }, ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore, MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
        };

        /// <summary>
        /// A null field is written as JSON null here; Unity writes an empty string for a null
        /// string and a default-filled object for a null serializable class. There is also no
        /// prettyPrint overload.
        /// </summary>
        public static string ToJson(object obj)
        {
            var j = new JObject();
            var s = JsonSerializer.Create(s_Settings);
            foreach (var f in UnityResolver.Fields(obj.GetType())) j[f.Name] = f.GetValue(obj) is object v ? JToken.FromObject(v, s) : JValue.CreateNull();
            return j.ToString(Formatting.None);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// Unity's FromJson throws for ScriptableObject types, which need FromJsonOverwrite there;
        /// here a new instance is created and filled.
        /// </summary>
        public static object FromJson(string json, Type type) =>
            typeof(ScriptableObject).IsAssignableFrom(type) ? CreateScriptableObject(JObject.Parse(json), type, "") : JsonConvert.DeserializeObject(json, type, s_Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Populate(JObject.Parse(json), objectToOverwrite, (objectToOverwrite as Component)?.transform);

        internal static void Populate(JObject json, object target, Transform prefabRoot)
        {
            var prev = s_PrefabRoot;
            s_PrefabRoot = prefabRoot;
            try { using (var r = json.CreateReader()) JsonSerializer.Create(s_Settings).Populate(r, target); }
            finally { s_PrefabRoot = prev; }
        }

        internal static ScriptableObject CreateScriptableObject(JObject json, Type type, string name)
        {
            if (json["$type"] is JToken t)
                type = EngineHost.FindType((string)t) is Type sub && type.IsAssignableFrom(sub) ? sub : throw new JsonException("Unknown \"$type\" " + t + " for " + type);
            return Prefab.CreateScriptableObject(type == typeof(Object) ? typeof(ScriptableObject) : type, so => { so.name = (string)json["name"] ?? name; Populate(json, so, null); });
        }

        class UnityResolver : DefaultContractResolver
        {
            static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

            internal static List<FieldInfo> Fields(Type type)
            {
                lock (s_Fields)
                {
                    if (s_Fields.TryGetValue(type, out var r)) return r;
                    var chain = new List<Type>();
                    for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                    return s_Fields[type] = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, true))
                        .ToList();
                }
            }

            static bool Serializable(Type t, bool collection)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
                if (collection && t.IsArray) return Serializable(t.GetElementType(), false);
                if (collection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
                return IsBag(t) && !t.IsAbstract;
            }

            // [Serializable] classes and structs of the game or engine, and engine objects: bags of fields, as in Unity.
            static bool IsBag(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System")) && (typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false));

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => Fields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            // Unity builds a class without a parameterless constructor without calling one.
            protected override JsonContract CreateContract(Type t)
            {
                if (!IsBag(t)) return base.CreateContract(t);
                var c = CreateObjectContract(t);
                if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                return c;
            }
        }

        class ObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var o = (Object)value;
                if (!o) { writer.WriteNull(); return; }
                lock (s_Written) s_Written[o.m_InstanceID] = new WeakReference<Object>(o);
                new JObject { ["instanceID"] = o.m_InstanceID }.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.String && (string)token is string path && path != "")
                {
                    var t = s_PrefabRoot == null || !(objectType == typeof(GameObject) || typeof(Component).IsAssignableFrom(objectType)) ? null : path == "." ? s_PrefabRoot : s_PrefabRoot.Find(path);
                    if (t != null) return objectType == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(objectType);
                    return Resources.Load(path, objectType);
                }
                if (!(token is JObject j)) return null;
                if (j["instanceID"] is JToken id)
                {
                    Object found = null;
                    lock (s_Written) if (s_Written.TryGetValue((int)id, out var wr)) wr.TryGetTarget(out found);
                    return found && objectType.IsInstanceOfType(found) ? found : null;
                }
                return typeof(ScriptableObject).IsAssignableFrom(objectType) || objectType == typeof(Object) ? CreateScriptableObject(j, objectType, "") : null;
            }
        }
    }
}
