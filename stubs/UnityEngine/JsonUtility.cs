// Stand-in for the Unity engine: JsonUtility (Unity's field rules, backed by Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// As Unity's: public and [SerializeField] fields (not [NonSerialized], not readonly, no properties), [Serializable]
    /// nested classes, lists and arrays. A UnityEngine.Object field is written as {"instanceID": n} (read back in the same
    /// run to the same object); read from a string it is loaded with Resources.Load(path, fieldType) (inside a prefab
    /// file first a path in the prefab); read from an object it is a new ScriptableObject ("$type" may name a subclass).
    /// </summary>
    public static class JsonUtility
    {
        static readonly Dictionary<int, WeakReference<Object>> s_Written = new Dictionary<int, WeakReference<Object>>();
        [ThreadStatic] static Transform s_PrefabRoot;
        static JsonSerializerSettings s_Settings;

        static JsonSerializerSettings Settings => s_Settings ??= new JsonSerializerSettings
        {
            ContractResolver = new UnityResolver(),
            Converters = { new ObjectConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var s = JsonSerializer.Create(Settings);
            s.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
            var w = new System.IO.StringWriter();
            using (var jw = new JsonTextWriter(w)) WriteFields(jw, obj, s);
            return w.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return CreateScriptableObject(JObject.Parse(json), type, "");
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            Populate(JObject.Parse(json), objectToOverwrite, null);
        }

        internal static void Populate(JObject json, object target, Transform prefabRoot)
        {
            var prev = s_PrefabRoot;
            s_PrefabRoot = prefabRoot;
            try
            {
                using (var r = json.CreateReader()) JsonSerializer.Create(Settings).Populate(r, target);
            }
            finally { s_PrefabRoot = prev; }
        }

        internal static ScriptableObject CreateScriptableObject(JObject json, Type type, string name)
        {
            if (json["$type"] != null)
            {
                var t = EngineHost.FindType((string)json["$type"]);
                if (t != null && type.IsAssignableFrom(t)) type = t;
                else if (t == null) Debug.LogError("JSON names an unknown type " + json["$type"]);
            }
            if (type == typeof(Object)) type = typeof(ScriptableObject);
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) { Debug.LogError("Cannot create an instance of " + type); return null; }
            return Prefab.CreateScriptableObject(type, so => { so.name = name; Populate(json, so, null); });
        }

        static void WriteFields(JsonWriter w, object obj, JsonSerializer s)
        {
            w.WriteStartObject();
            foreach (var f in UnityResolver.Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                s.Serialize(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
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
                    r = new List<FieldInfo>();
                    foreach (var t in chain)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, true))
                                r.Add(f);
                    return s_Fields[type] = r;
                }
            }

            static bool Serializable(Type t, bool allowCollection)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (typeof(Object).IsAssignableFrom(t)) return true;
                if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsPointer) return false;
                if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), false);
                if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
                if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
                return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => new List<MemberInfo>(Fields(objectType));

            // [Serializable] classes and engine objects are field bags even when they are enumerable, as in Unity.
            protected override JsonContract CreateContract(Type t)
            {
                bool bag = !t.IsPrimitive && !t.IsEnum && !t.IsArray && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                    && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    && (typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false));
                return bag ? CreateObjectContract(t) : base.CreateContract(t);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        class ObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var o = value as Object;
                if (!o) { writer.WriteNull(); return; }
                lock (s_Written) s_Written[o.GetInstanceID()] = new WeakReference<Object>(o);
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(o.GetInstanceID());
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                switch (token.Type)
                {
                    case JTokenType.String:
                        var path = (string)token;
                        if (string.IsNullOrEmpty(path)) return null;
                        if (s_PrefabRoot != null && (objectType == typeof(GameObject) || typeof(Component).IsAssignableFrom(objectType)))
                        {
                            var t = path == "." ? s_PrefabRoot : s_PrefabRoot.Find(path);
                            if (t != null) return objectType == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(objectType);
                        }
                        return Resources.Load(path, objectType);
                    case JTokenType.Object:
                        var j = (JObject)token;
                        if (j["instanceID"] != null && j.Count == 1)
                        {
                            Object found = null;
                            lock (s_Written) if (s_Written.TryGetValue((int)j["instanceID"], out var wr)) wr.TryGetTarget(out found);
                            return found && objectType.IsInstanceOfType(found) ? found : null;
                        }
                        if (typeof(ScriptableObject).IsAssignableFrom(objectType) || objectType == typeof(Object))
                            return CreateScriptableObject(j, objectType, "");
                        return null;
                    default:
                        return null;
                }
            }
        }
    }
}
