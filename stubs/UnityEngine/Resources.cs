// Stand-in for the Unity engine: Resources (embedded "Resources/<path>" files of the loaded assemblies) and TextAsset.
//
// Files are embedded resources named "Resources/<path><ext>" in any loaded assembly (002_SDK embeds 002_SDK/Resources/**).
//   Load<TextAsset>(p)          <- "p.json", "p.txt" or "p.bytes" (TextAsset.text)
//   Load<SomeScriptableObject>(p) <- "p.json" read with JsonUtility into a new instance; a "$type" key (short or full
//                                  type name) picks a subclass of the asked type. One shared instance per path.
//   Load<GameObject>(p) / Load<SomeComponent>(p) <- "p.prefab.json", an inactive prefab asset (no Awake) to Instantiate.
//   Load<Sprite|Texture2D|Material|AudioClip>(p) <- a blank placeholder named after the path's last segment.
//   Load(p) (any type): the prefab if there is one, else a ScriptableObject if the JSON has "$type", else the TextAsset.
//
// Prefab format (every key optional):
//   { "name": "House", "active": true, "tag": "Untagged", "layer": 0, "rect": false,
//     "position": {"x":0,"y":0,"z":0}, "euler": {"x":0,"y":0,"z":0}, "scale": {"x":1,"y":1,"z":1},
//     "components": [ "BoxCollider",
//                     { "type": "EntityBoardView", "fields": { "speed": 2, "icon": "Icons/board", "label": "Label" } } ],
//     "children": [ { "name": "Label", "components": ["Text"] } ] }
//   Component type names are short or full names found in the loaded assemblies. "fields" are read as JsonUtility
//   reads them; a string for a GameObject/component field is first a path inside the prefab ("Label", "A/B", "."
//   for the root), else a Resources path. After that the prefab stand-in fills what is still null (see Prefab.cs):
//   a child named after a field is used for that field.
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
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static Dictionary<string, (Assembly asm, string name)> s_Index;
        static int s_IndexedAssemblies;
        static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();
        static readonly string[] s_TextExts = { ".json", ".txt", ".bytes" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path) || type == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (!s_Cache.TryGetValue(path, out var cached)) s_Cache[path] = cached = new List<Object>();
            cached.RemoveAll(o => !o);
            foreach (var o in cached)
            {
                if (type.IsInstanceOfType(o)) return o;
                if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            }
            if (!s_Loading.Add(path)) return null;
            try { return LoadNew(path, type, cached); }
            finally { s_Loading.Remove(path); }
        }

        static readonly HashSet<string> s_Loading = new HashSet<string>();

        static Object LoadNew(string path, Type type, List<Object> cached)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            Object result = null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var go = LoadPrefab(path, name);
                if (go != null) { cached.Add(go); return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type); }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                var json = ReadText(path, ".json");
                if (json != null)
                {
                    var j = JObject.Parse(json);
                    if (type != typeof(Object) || j["$type"] != null) result = JsonUtility.CreateScriptableObject(j, type, name);
                }
            }
            if (result == null && (type == typeof(TextAsset) || type == typeof(Object)))
            {
                var bytes = ReadBytes(path, s_TextExts);
                if (bytes != null) result = new TextAsset(bytes);
            }
            if (result == null && type != typeof(Object)) result = Placeholder(type);
            if (result == null) return null;
            result.name = name;
            cached.Add(result);
            return result;
        }

        internal static Object Placeholder(Type type)
        {
            if (typeof(Sprite).IsAssignableFrom(type)) return Sprite.Blank("");
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2);
            if (type == typeof(Material)) return new Material(Shader.Find("Sprites/Default"));
            if (type == typeof(AudioClip)) return new AudioClip();
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var prefix = string.IsNullOrEmpty(path) ? "" : path.Replace('\\', '/').Trim('/') + "/";
            var paths = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var key in Index.Keys)
                if (key.StartsWith(prefix, StringComparison.Ordinal)) paths.Add(StripExt(key));
            var result = new List<Object>();
            foreach (var p in paths) { var o = Load(p, type); if (o && !result.Contains(o)) result.Add(o); }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { m_Asset = Load(path, type) };
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object assetToUnload) { }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);

        /// <summary>The shared asset Resources/&lt;TypeName&gt;.json for a ScriptableObject type, or null.</summary>
        internal static Object LoadTypeAsset(Type type) => ReadText(type.Name, ".json") == null ? null : Load(type.Name, type);

        internal static void Reset() => s_Cache.Clear();

        static string StripExt(string key)
        {
            foreach (var e in new[] { ".prefab.json", ".json", ".txt", ".bytes" })
                if (key.EndsWith(e, StringComparison.Ordinal)) return key.Substring(0, key.Length - e.Length);
            return key;
        }

        static Dictionary<string, (Assembly, string)> Index
        {
            get
            {
                var loaded = AppDomain.CurrentDomain.GetAssemblies();
                if (s_Index != null && s_IndexedAssemblies == loaded.Length) return s_Index;
                var index = new Dictionary<string, (Assembly, string)>(StringComparer.Ordinal);
                foreach (var a in EngineHost.GameAssemblies().Concat(loaded).Distinct())
                {
                    if (a.IsDynamic) continue;
                    string[] names;
                    try { names = a.GetManifestResourceNames(); } catch (Exception) { continue; }
                    foreach (var n in names)
                    {
                        var k = n.Replace('\\', '/');
                        if (k.StartsWith("Resources/", StringComparison.Ordinal) && !index.ContainsKey(k.Substring(10))) index[k.Substring(10)] = (a, n);
                    }
                }
                s_IndexedAssemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
                return s_Index = index;
            }
        }

        static byte[] ReadBytes(string path, params string[] exts)
        {
            foreach (var e in exts)
                if (Index.TryGetValue(path + e, out var r))
                    using (var s = r.Item1.GetManifestResourceStream(r.Item2))
                    using (var m = new MemoryStream()) { s.CopyTo(m); return m.ToArray(); }
            return null;
        }

        internal static string ReadText(string path, params string[] exts)
        {
            var b = ReadBytes(path, exts);
            return b == null ? null : Encoding.UTF8.GetString(b).TrimStart('\uFEFF');
        }

        static GameObject LoadPrefab(string path, string name)
        {
            var json = ReadText(path, ".prefab.json");
            if (json == null) return null;
            bool prev = Prefab.s_BuildingAsset;
            Prefab.s_BuildingAsset = true;
            try
            {
                var pending = new List<(Component, JObject)>();
                var root = BuildNode(JObject.Parse(json), null, name, pending);
                foreach (var (c, fields) in pending)
                    if (fields != null) JsonUtility.Populate(fields, c, root.transform);
                foreach (var c in root.GetComponentsInChildren<Component>(true))
                    if (Prefab.IsGameType(c.GetType()) && c) Prefab.FillComponent(c);
                return root;
            }
            finally { Prefab.s_BuildingAsset = prev; }
        }

        static GameObject BuildNode(JObject j, Transform parent, string name, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)j["name"] ?? name);
            if ((bool?)j["rect"] == true) Prefab.EnsureRect(go);
            if (parent != null) go.transform.SetParent(parent, false);
            if (j["position"] is JObject p) go.transform.localPosition = p.ToObject<Vector3>();
            if (j["euler"] is JObject e) go.transform.localEulerAngles = e.ToObject<Vector3>();
            if (j["scale"] is JObject s) go.transform.localScale = s.ToObject<Vector3>();
            if (j["tag"] != null) go.tag = (string)j["tag"];
            if (j["layer"] != null) go.layer = (int)j["layer"];
            if (j["active"] != null) go.m_ActiveSelf = (bool)j["active"];
            if (j["components"] is JArray comps)
                foreach (var c in comps)
                {
                    var typeName = c.Type == JTokenType.String ? (string)c : (string)c["type"];
                    var type = EngineHost.FindType(typeName);
                    if (type == null) { Debug.LogError("Prefab '" + name + "': unknown component type " + typeName); continue; }
                    var comp = Prefab.AddComponent(go, type, false);
                    if (comp != null) pending.Add((comp, c.Type == JTokenType.Object ? c["fields"] as JObject : null));
                }
            if (j["children"] is JArray children)
                foreach (var ch in children.OfType<JObject>()) BuildNode(ch, go.transform, "GameObject", pending);
            return go;
        }
    }
}
