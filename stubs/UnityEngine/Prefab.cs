// Stand-in for the Unity engine: the prefab's part (serialized-field defaults on AddComponent) and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Plays the part of prefabs and scenes. When a game component is created, each serialized field (public or
    // [SerializeField], not [NonSerialized]) that is null gets what Unity's serializer gives: "" for a string, an empty
    // array/list, a new [Serializable] class instance; then Reset() runs (the editor's set-up); then an object field gets
    // the live singleton of its type (a static field of that type), else the direct child named after the field (given
    // the component when it lacks it), else the component on this object or a parent, else a new child named after the
    // field carrying it, a few levels deep; a ScriptableObject field gets Resources/<TypeName>.json; Sprite, Texture,
    // Material a blank placeholder. Then OnValidate() runs.
    internal static class Prefab
    {
        internal static bool s_BuildingAsset;
        internal static int s_Suspend;
        static int s_Depth;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>(), s_Statics = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_NeedsRect = new Dictionary<Type, bool>();
        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type> { { typeof(Collider), typeof(BoxCollider) }, { typeof(UI.Graphic), typeof(UI.Image) } };

        internal static bool IsGameType(Type t) => t.Assembly != s_Engine;

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            // Asking for a Transform gives back the object's existing one here, whereas Unity logs
            // an error and returns null. A RectTransform replaces the plain Transform, as it does
            // in Unity.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) EnsureRect(go);
                return go.transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in req.m_Types) if (go.GetComponent(r) == null || r == typeof(RectTransform)) AddComponent(go, r, fill);
            if (NeedsRect(type)) EnsureRect(go);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.Register(mb);
            // Unity's AddComponent at runtime leaves unset references null and runs neither Reset
            // nor OnValidate, since both are editor-only. Here, when fill is set, every game
            // component is filled as a prefab would be, at once.
            if (fill && IsGameType(type)) FillComponent(c);
            if (!go.m_IsAsset && go.activeInHierarchy && c) EngineHost.AwakeAndEnable(c);
            return c;
        }

        internal static void FillComponent(Component c)
        {
            FillFields(c, c.gameObject, false);
            EngineHost.CallMessage(c, "Reset");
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

        // UI objects carry a RectTransform: UI components, canvases, and game components whose serialized fields are UI parts.
        static bool NeedsRect(Type type)
        {
            if (s_NeedsRect.TryGetValue(type, out var r)) return r;
            r = typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas) || IsGameType(type) && SerializedFields(type).Any(f =>
            {
                var ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                return ft == typeof(RectTransform) || ft == typeof(Canvas) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(ft);
            });
            return s_NeedsRect[type] = r;
        }

        internal static void EnsureRect(GameObject go)
        {
            var old = go.m_Transform;
            if (old is RectTransform) return;
            var rt = new RectTransform { m_GameObject = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, m_Parent = old.m_Parent };
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            go.m_Components[go.m_Components.IndexOf(old)] = go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // ---------- serialized fields ----------

        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && IsGameType(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !t.ContainsGenericParameters;

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Fills null serialized fields: values (strings, lists, [Serializable] classes) or, with refs, objects.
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
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (IsSerializableClass(ft)) v = FindSingleton(ft) ?? New(ft);
                    }
                    else if (typeof(Object).IsAssignableFrom(ft)) v = MakeReference(ft, f.Name, owner);
                    if (v == null) continue;
                    f.SetValue(target, v);
                }
                if (v is Object) continue;
                if (IsSerializableClass(v.GetType())) FillFields(v, owner, refs, level + 1);
                else if (v is IList list) foreach (var item in list) if (item != null && IsSerializableClass(item.GetType())) FillFields(item, owner, refs, level + 1);
            }
        }

        static Object MakeReference(Type ft, string fieldName, GameObject owner)
        {
            if (FindSingleton(ft) is Object single) return single;
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) return Resources.LoadTypeAsset(ft);
            if (ft == typeof(Sprite) || ft == typeof(Texture) || ft == typeof(Texture2D) || ft == typeof(Material)) return Resources.Placeholder(ft, fieldName);
            if (owner == null || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))) return null;
            bool bare = ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform);
            var make = ft.IsAbstract ? s_Concrete.GetValueOrDefault(ft) : ft;
            var child = owner.transform.Find(fieldName)?.gameObject;
            if (child == null && !bare)
                for (var t = owner.transform; t != null; t = t.m_Parent)
                    if (t.gameObject.GetComponent(ft) is Component found) return found;
            if (child == null)
            {
                if (s_Depth >= 3 || make == null) return null;
                bool prevAsset = s_BuildingAsset;
                s_BuildingAsset = owner.m_IsAsset;
                child = new GameObject(fieldName);
                s_BuildingAsset = prevAsset;
                if (owner.transform is RectTransform) EnsureRect(child);
                child.transform.SetParent(owner.transform, false);
            }
            if (ft == typeof(GameObject)) return child;
            if (ft == typeof(RectTransform)) EnsureRect(child);
            if (bare) return child.transform;
            s_Depth++;
            try { return child.GetComponent(ft) ?? (make == null ? null : AddComponent(child, make, true)); }
            finally { s_Depth--; }
        }

        // The live instance a singleton type keeps in a static field of its own type, if set.
        static object FindSingleton(Type type)
        {
            if (!s_Statics.TryGetValue(type, out var fields))
            {
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && IsGameType(t); t = t.BaseType)
                    l.AddRange(t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.FieldType.ContainsGenericParameters && type.IsAssignableFrom(f.FieldType)));
                s_Statics[type] = fields = l.ToArray();
            }
            foreach (var f in fields)
                if (f.GetValue(null) is object v && type.IsInstanceOfType(v) && (!(v is Object o) || o)) return v;
            return null;
        }

        // ---------- Instantiate ----------

        // Unity's Instantiate: a GameObject (or a component's) hierarchy is copied with its components, references
        // inside the copy point into the copy, and the copy wakes once whole. Other objects are copied field by field.
        internal static Object Clone(Object original, Transform parent)
        {
            if (!(original is GameObject || original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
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
                if (parent != null) root.transform.SetParent(parent, false);
            }
            finally { s_Suspend--; s_BuildingAsset = prevAsset; }
            if (root.activeInHierarchy) EngineHost.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
            if (src.transform is RectTransform) EnsureRect(go);
            map[src] = go;
            foreach (var c in src.m_Components.Where(c => c))
            {
                var d = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                {
                    d.m_GameObject = go;
                    go.m_Components.Add(d);
                    if (d is MonoBehaviour mb) EngineHost.Register(mb);
                }
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var ch in src.transform.m_Children.Where(ch => ch))
            {
                var cc = CloneTree(ch.gameObject, map, pairs);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        // Serialized fields of game types, every field not [NonSerialized] of engine types.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int level = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (IsGameType(t) ? IsSerialized(f) : !f.IsInitOnly) && TryCopy(f.GetValue(src), map, level, out var v))
                        f.SetValue(dst, v);
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int level, out object result)
        {
            result = v is Object o && map.TryGetValue(o, out var m) ? m : v;
            if (v == null || v is Object || v is string || v.GetType().IsValueType) return true;
            if (v is Delegate || level > 10) return false;
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, level + 1, out var e)) na.SetValue(e, i);
                result = na;
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(TryCopy(item, map, level + 1, out var e) ? e : null);
                result = nl;
            }
            else if (IsSerializableClass(t)) { result = New(t); CopyFields(v, result, map, level + 1); }
            else return false;
            return true;
        }
    }
}
