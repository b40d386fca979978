// Stand-in for the Unity engine: Resources (embedded "Resources/<path>" files of the loaded assemblies) and TextAsset.
//
//   Load<TextAsset>(p)             "p.json" or "p.txt" (TextAsset.text)
//   Load<SomeScriptableObject>(p)  "p.json" read by JsonUtility into a new instance; a "$type" key (short or full name)
//                                  picks a subclass. One shared instance per path.
//   Load<GameObject|Component>(p)  "p.prefab.json": an inactive prefab asset (never wakes) to Instantiate.
//   Load<Sprite|Texture2D|Material>(p)  a blank placeholder named after the path's last part.
//   Load(p, type)                  as above; for Object: the prefab, else a ScriptableObject if the JSON has "$type", else the TextAsset.
//
// Prefab format (every key optional):
//   { "name": "House", "active": true, "rect": false, "position": {"x":0,"y":0,"z":0}, "scale": {"x":1,"y":1,"z":1},
//     "components": [ "BoxCollider", { "type": "EntityBoardView", "fields": { "speed": 2, "icon": "Icons/board", "label": "Label" } } ],
//     "children": [ { "name": "Label", "components": ["Text"] } ] }
// Component types are short or full names in the loaded assemblies; "fields" are read as JsonUtility reads them, and a
// string for a GameObject/component field is first a path inside the prefab ("Label", "A/B", "." for the root), else a
// Resources path. Then the prefab stand-in (Prefab.cs) fills what is still null; a child named after a field serves it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static Dictionary<string, (Assembly asm, string name)> s_Index;
        static int s_Indexed;
        static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();
        static readonly HashSet<string> s_Loading = new HashSet<string>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (!s_Cache.TryGetValue(path, out var cached)) s_Cache[path] = cached = new List<Object>();
            cached.RemoveAll(o => !o);
            foreach (var o in cached)
                if (type.IsInstanceOfType(o)) return o;
                else if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            if (!s_Loading.Add(path)) return null;
            try
            {
                var name = path.Substring(path.LastIndexOf('/') + 1);
                var result = LoadNew(path, type, name);
                if (result != null) { result.name = name; cached.Add(result); }
                return result is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : result;
            }
            finally { s_Loading.Remove(path); }
        }

        static Object LoadNew(string path, Type type, string name)
        {
            bool any = type == typeof(Object);
            if ((any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && Read(path + ".prefab.json") is string prefab) return LoadPrefab(prefab, name);
            var json = Read(path + ".json");
            if (json != null && (typeof(ScriptableObject).IsAssignableFrom(type) || any && json.Contains("\"$type\"")))
                return JsonUtility.CreateScriptableObject(JObject.Parse(json), type, name);
            if (any || type == typeof(TextAsset)) return (json ?? Read(path + ".txt")) is string text ? new TextAsset(text) : null;
            return Placeholder(type, name);
        }

        internal static Object Placeholder(Type type, string name) =>
            type == typeof(Sprite) ? Sprite.Blank(name) : type == typeof(Texture) || type == typeof(Texture2D) ? new Texture2D(2, 2) { name = name }
            : type == typeof(Material) ? new Material { name = name } : (Object)null;

        // The shared asset Resources/<TypeName>.json of a ScriptableObject type, or null.
        internal static Object LoadTypeAsset(Type type) => Read(type.Name + ".json") == null ? null : Load(type.Name, type);

        internal static void Reset() => s_Cache.Clear();

        static string Read(string key)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Index == null || s_Indexed != loaded.Length)
            {
                s_Index = new Dictionary<string, (Assembly, string)>();
                foreach (var a in EngineHost.GameAssemblies())
                    foreach (var n in a.GetManifestResourceNames().Where(n => n.Replace('\\', '/').StartsWith("Resources/")))
                        s_Index.TryAdd(n.Replace('\\', '/').Substring(10), (a, n));
                s_Indexed = AppDomain.CurrentDomain.GetAssemblies().Length;
            }
            if (!s_Index.TryGetValue(key, out var r)) return null;
            using (var s = new StreamReader(r.asm.GetManifestResourceStream(r.name), Encoding.UTF8)) return s.ReadToEnd();
        }

        static GameObject LoadPrefab(string json, string name)
        {
            bool prev = Prefab.s_BuildingAsset;
            Prefab.s_BuildingAsset = true;
            try
            {
                var pending = new List<(Component, JObject)>();
                var root = BuildNode(JObject.Parse(json), null, name, pending);
                foreach (var (c, fields) in pending) JsonUtility.Populate(fields, c, root.transform);
                foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) if (c && Prefab.IsGameType(c.GetType())) Prefab.FillComponent(c);
                return root;
            }
            finally { Prefab.s_BuildingAsset = prev; }
        }

        static GameObject BuildNode(JObject j, Transform parent, string name, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)j["name"] ?? name);
            if ((bool?)j["rect"] == true) Prefab.EnsureRect(go);
            go.transform.SetParent(parent, false);
            if (j["position"] is JObject p) go.transform.localPosition = p.ToObject<Vector3>();
            if (j["scale"] is JObject s) go.transform.localScale = s.ToObject<Vector3>();
            go.m_ActiveSelf = (bool?)j["active"] ?? true;
            foreach (var c in j["components"] ?? new JArray())
            {
                var typeName = c.Type == JTokenType.String ? (string)c : (string)c["type"];
                var type = EngineHost.FindType(typeName) ?? throw new InvalidDataException("Prefab '" + name + "': unknown component type " + typeName);
                var comp = Prefab.AddComponent(go, type, false);
                if (c is JObject o && o["fields"] is JObject fields) pending.Add((comp, fields));
            }
            foreach (var ch in (j["children"] ?? new JArray()).OfType<JObject>()) BuildNode(ch, go.transform, "GameObject", pending);
            return go;
        }
    }
}
