// Stand-in for the Unity engine: the prefab's part (serialized-field defaults on AddComponent) and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Plays the part of prefabs and scenes. When a component is created, each serialized field (public or
    /// [SerializeField], not [NonSerialized]) that is null gets what Unity's serializer and a prefab would give:
    /// "" for a string, an empty array/list, a new [Serializable] class instance; then Reset() runs (the editor's
    /// set-up); then a field of a component type gets the existing singleton, or the direct child named after the
    /// field (given the component when it lacks it), or the component on this object or a parent, or a new child
    /// named after the field carrying it (GameObject/Transform fields: the named or a new bare child), a few levels deep; a ScriptableObject field the asset Resources/&lt;TypeName&gt;.json (one per type);
    /// Sprite/Texture/Material a blank placeholder. Then OnValidate() runs.
    /// </summary>
    internal static class Prefab
    {
        internal static bool s_BuildingAsset;
        internal static int s_Suspend;
        static int s_Depth;
        const int MaxDepth = 3;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_NeedsRect = new Dictionary<Type, bool>();

        internal static bool IsGameType(Type t) => t.Assembly != s_Engine;

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (!go) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (typeof(RectTransform).IsAssignableFrom(type)) EnsureRect(go);
                return go.transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (r == null) continue;
                    if (typeof(RectTransform).IsAssignableFrom(r)) EnsureRect(go);
                    else if (go.GetComponent(r) == null && !r.IsAbstract) AddComponent(go, r, fill);
                }
            if (NeedsRect(type)) EnsureRect(go);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.Register(mb);
            if (fill && IsGameType(type)) FillComponent(c);
            if (!go.m_IsAsset && go.activeInHierarchy && c) EngineHost.AwakeAndEnable(c);
            return c;
        }

        internal static void FillComponent(Component c)
        {
            FillFields(c, c.gameObject, false);
            EngineHost.CallMessage(c, "Reset");
            if (!c) return;
            FillFields(c, c.gameObject, true);
            EngineHost.CallMessage(c, "OnValidate");
        }

        internal static ScriptableObject CreateScriptableObject(Type type, Action<ScriptableObject> load)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            if (IsGameType(type)) { FillFields(so, null, false); FillFields(so, null, true); }
            load?.Invoke(so);
            EngineHost.CallMessage(so, "Awake");
            EngineHost.CallMessage(so, "OnEnable");
            return so;
        }

        // UI objects carry a RectTransform: UI components, canvases, and components whose serialized fields are UI parts.
        static bool NeedsRect(Type type)
        {
            if (s_NeedsRect.TryGetValue(type, out var r)) return r;
            if (typeof(UIBehaviour).IsAssignableFrom(type)) r = !typeof(EventSystem).IsAssignableFrom(type) && !typeof(BaseInputModule).IsAssignableFrom(type);
            else if (type == typeof(Canvas)) r = true;
            else if (IsGameType(type))
                r = SerializedFields(type).Any(f =>
                {
                    var ft = ElementType(f.FieldType);
                    return ft == typeof(RectTransform) || ft == typeof(Canvas) || ft == typeof(CanvasGroup)
                        || (typeof(UIBehaviour).IsAssignableFrom(ft) && ft.Namespace == "UnityEngine.UI");
                });
            return s_NeedsRect[type] = r;
        }

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;

        internal static void EnsureRect(GameObject go)
        {
            if (go.m_Transform is RectTransform) return;
            var old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go };
            rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) { var l = old.m_Parent.m_Children; l[l.IndexOf(old)] = rt; }
            foreach (var ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // ---------- serialized fields ----------

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && IsGameType(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !t.ContainsGenericParameters;

        static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Fills null serialized fields: values (strings, lists, [Serializable] classes), or references (objects).</summary>
        static void FillFields(object target, GameObject owner, bool refs, int level = 0)
        {
            if (level > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (!refs)
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (IsSerializableClass(ft)) v = FindSingleton(ft) ?? New(ft);
                    }
                    else if (typeof(Object).IsAssignableFrom(ft)) v = MakeReference(ft, f.Name, owner);
                    if (v == null) continue;
                    f.SetValue(target, v);
                }
                if (v is Object) continue;
                if (IsSerializableClass(v.GetType())) FillFields(v, owner, refs, level + 1);
                else if (v is IList list && !(v is Array a && a.Length == 0))
                    foreach (var item in list) if (item != null && IsSerializableClass(item.GetType())) FillFields(item, owner, refs, level + 1);
            }
        }

        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>
        {
            { typeof(Collider), typeof(BoxCollider) }, { typeof(Renderer), typeof(MeshRenderer) },
            { typeof(UI.Graphic), typeof(UI.Image) }, { typeof(UI.MaskableGraphic), typeof(UI.Image) }, { typeof(UI.Selectable), typeof(UI.Button) },
        };

        static Object MakeReference(Type ft, string fieldName, GameObject owner)
        {
            if (FindSingleton(ft) is Object single) return single;
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) return Resources.LoadTypeAsset(ft);
            if (typeof(Sprite).IsAssignableFrom(ft)) return Sprite.Blank(fieldName);
            if (ft == typeof(Texture) || ft == typeof(Texture2D)) return new Texture2D(2, 2) { name = fieldName };
            if (ft == typeof(Material)) return new Material(Shader.Find("Sprites/Default")) { name = fieldName };
            if (owner == null || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))) return null;
            bool bare = ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform);
            var named = owner.transform.Find(fieldName);
            if (named != null)
            {
                if (ft == typeof(GameObject)) return named.gameObject;
                if (ft == typeof(RectTransform)) EnsureRect(named.gameObject);
                if (bare) return named.gameObject.transform;
                var have = named.gameObject.GetComponent(ft);
                if (have != null) return have;
                if (!ft.IsAbstract || s_Concrete.TryGetValue(ft, out ft)) return AddComponent(named.gameObject, ft, true);
                return null;
            }
            if (!bare)
            {
                for (var t = owner.transform; t != null; t = t.m_Parent)
                    if (t.gameObject.GetComponent(ft) is Component found) return found;
                if (ft.IsAbstract && !s_Concrete.TryGetValue(ft, out ft)) return null;
            }
            if (s_Depth >= MaxDepth) return null;
            bool prevAsset = s_BuildingAsset;
            s_BuildingAsset = owner.m_IsAsset;
            s_Depth++;
            try
            {
                var child = new GameObject(fieldName);
                if (owner.transform is RectTransform || ft == typeof(RectTransform)) EnsureRect(child);
                child.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return child;
                if (bare) return child.transform;
                return AddComponent(child, ft, true);
            }
            finally { s_Depth--; s_BuildingAsset = prevAsset; }
        }

        /// <summary>The live instance a singleton type keeps in a static field of its own type, if set.</summary>
        internal static object FindSingleton(Type type)
        {
            if (!s_Statics.TryGetValue(type, out var fields))
            {
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && IsGameType(t); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.ContainsGenericParameters && (type.IsAssignableFrom(f.FieldType) || f.FieldType.IsAssignableFrom(type))) l.Add(f);
                s_Statics[type] = fields = l.ToArray();
            }
            foreach (var f in fields)
            {
                object v;
                try { v = f.GetValue(null); } catch (Exception) { continue; }
                if (v != null && type.IsInstanceOfType(v) && (!(v is Object o) || o)) return v;
            }
            return null;
        }
        static readonly Dictionary<Type, FieldInfo[]> s_Statics = new Dictionary<Type, FieldInfo[]>();

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var src = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var pairs = new List<KeyValuePair<Component, Component>>();
                bool prevAsset = s_BuildingAsset;
                s_BuildingAsset = false;
                s_Suspend++;
                GameObject root;
                try
                {
                    root = CloneTree(src, map, pairs);
                    root.name = src.name + "(Clone)";
                    foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                    if (parent != null) root.transform.SetParent(parent, worldSpace && position == null);
                    if (position != null) root.transform.position = position.Value;
                    if (rotation != null) root.transform.rotation = rotation.Value;
                }
                finally { s_Suspend--; s_BuildingAsset = prevAsset; }
                if (root.activeInHierarchy) EngineHost.Activate(root);
                return map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) { EngineHost.CallMessage(copy, "Awake"); EngineHost.CallMessage(copy, "OnEnable"); }
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            if (src.transform is RectTransform) EnsureRect(go);
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (!c) continue;
                Component d;
                if (c is Transform) d = go.transform;
                else
                {
                    d = (Component)Activator.CreateInstance(c.GetType(), true);
                    d.m_GameObject = go;
                    go.m_Components.Add(d);
                    if (d is MonoBehaviour mb) EngineHost.Register(mb);
                }
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var ch in src.transform.m_Children)
            {
                if (!ch) continue;
                var cc = CloneTree(ch.gameObject, map, pairs);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>Copies what Unity's serializer would: serialized fields of game types, every field not [NonSerialized] of engine types.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int level = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                    if (IsGameType(t) ? !IsSerialized(f) : f.IsInitOnly) continue;
                    if (TryCopy(f.GetValue(src), map, level, out var v)) f.SetValue(dst, v);
                }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int level, out object result)
        {
            result = v;
            switch (v)
            {
                case null: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case string _: return true;
                case Delegate _: return false;
            }
            var t = v.GetType();
            if (t.IsValueType) return true;
            if (level > 10) return false;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, level + 1, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(TryCopy(item, map, level + 1, out var e) ? e : null);
                result = nl; return true;
            }
            if (IsSerializableClass(t))
            {
                var n = New(t);
                CopyFields(v, n, map, level + 1);
                result = n; return true;
            }
            return false;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
