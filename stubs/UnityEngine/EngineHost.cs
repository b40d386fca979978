// Stand-in for the Unity engine: the player loop a host drives (boot, frames, clock, destroys) and UI input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Dictionary<string, Type> s_Types;
        static bool s_Booted, s_InFrame, s_EndOfFrame;

        // Exceptions thrown by game code that the loop caught and logged, as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Calls every [RuntimeInitializeOnLoadMethod] of the loaded assemblies (BeforeSceneLoad first), as Unity does at start.
        public static void Boot()
        {
            if (s_Booted) return;
            s_Booted = true;
            var methods = from a in GameAssemblies()
                          from t in SafeTypes(a)
                          from m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          let attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()
                          where attr != null && m.GetParameters().Length == 0
                          orderby attr.loadType == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0
                          select m;
            foreach (var m in methods.ToList()) Invoke(null, m, null);
        }

        // One frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys due.
        public static void Frame(float deltaTime = 1f / 30f)
        {
            s_InFrame = true; s_EndOfFrame = false;
            try
            {
                Time.Advance(deltaTime);
                var snapshot = s_Behaviours.ToArray();
                foreach (var mb in snapshot)
                    if (mb.m_Awoken && !mb.m_Started && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        var start = FindMethod(mb.GetType(), "Start", 0);
                        if (start != null && Invoke(mb, start, null) is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
                    }
                foreach (var mb in snapshot)
                    if (mb.m_Started && mb.isActiveAndEnabled) Run(mb.m_Update ??= MakeAction(mb, "Update"));
                foreach (var c in s_Coroutines.ToArray())
                    if (!c.m_Done && !(c.m_Wait is WaitForEndOfFrame) && Time.frameCount >= c.m_ReadyFrame && Time.time >= c.m_ReadyTime
                        && !(c.m_Wait is Coroutine other && !other.m_Done)) Step(c);
                foreach (var mb in snapshot)
                    if (mb.m_Started && mb.isActiveAndEnabled) Run(mb.m_LateUpdate ??= MakeAction(mb, "LateUpdate"));
                s_EndOfFrame = true;
                foreach (var c in s_Coroutines.ToArray())
                    if (!c.m_Done && c.m_Wait is WaitForEndOfFrame && Time.frameCount >= c.m_ReadyFrame) Step(c);
                s_Coroutines.RemoveAll(c => c.m_Done);
                foreach (var d in s_Destroys.Where(d => d.Value <= Time.time).ToList()) { s_Destroys.Remove(d); DestroyNow(d.Key); }
                s_Objects.RemoveAll(go => go.m_Destroyed);
                s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            }
            finally { s_InFrame = false; }
        }

        public static void Run(int frames, float deltaTime = 1f / 30f) { for (int i = 0; i < frames; i++) Frame(deltaTime); }

        // Moves the clock by the given seconds in frames of at most deltaTime.
        public static void Advance(float seconds, float deltaTime = 1f / 30f)
        {
            for (; seconds > 1e-6f; seconds -= deltaTime) Frame(Math.Min(deltaTime, seconds));
        }

        // Quits as Unity does (OnApplicationQuit), destroys every object, resets the loop, clock and caches.
        public static void Shutdown()
        {
            try
            {
                Broadcast("OnApplicationQuit");
                for (int pass = 0; pass < 3 && s_Objects.Exists(go => go); pass++)
                    foreach (var go in s_Objects.ToArray()) if (go && go.transform.m_Parent == null) DestroyNow(go);
            }
            finally
            {
                s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroys.Clear();
                Time.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Application.Reset(); Input.Reset();
                s_Booted = false;
            }
        }

        // Sends OnApplicationPause(paused), as a device does when the app goes to the background.
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        static void Broadcast(string message, params object[] args) { foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Awoken && mb) CallMessage(mb, message, args); }

        // Taps an object. A UI object: pointer down, up and click go to the first handler on it or its parents; false when
        // none handled it. A world object: a touch on its screen point over two frames, which the game reads from Input;
        // false when the object is not along the ray under that point.
        public static bool Click(GameObject go)
        {
            if (!go || !go.activeInHierarchy) return false;
            if (!(go.transform is RectTransform)) return Touch(go);
            var data = Pointer(go, ScreenPoint(go));
            var down = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (down) Send<IPointerUpHandler>(down, h => h.OnPointerUp(data));
            return Send<IPointerClickHandler>(go, h => h.OnPointerClick(data)) || down;
        }

        // Drags an object, a frame passing at each step as under a finger. A UI object: pointer down, begin drag, a drag
        // step per path point and one at the drop point, pointer up, drop on the drop target (or on the world object
        // under the last point), end drag; pointerCurrentRaycast holds the object under the pointer (the drop target at
        // the end). A world object: a touch that goes down on it, moves along the path and comes up (dropTarget unused).
        public static bool Drag(GameObject source, GameObject dropTarget, params Vector2[] path)
        {
            if (source && source.activeInHierarchy && !(source.transform is RectTransform)) return Touch(source, path);
            var drag = source && source.activeInHierarchy ? Handler<IDragHandler>(source) : null;
            if (!drag) return false;
            var data = Pointer(source, ScreenPoint(source));
            data.pointerDrag = drag;
            var down = Send<IPointerDownHandler>(source, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
            Frame();
            var points = path.ToList();
            if (dropTarget || points.Count == 0) points.Add(dropTarget ? ScreenPoint(dropTarget) : data.position);
            GameObject under = null;
            for (int i = 0; i < points.Count; i++)
            {
                data.delta = points[i] - data.position; data.position = Input.mousePosition = points[i];
                under = i == points.Count - 1 && dropTarget ? dropTarget : PickWorld(points[i]);
                data.pointerCurrentRaycast = new RaycastResult { gameObject = under };
                Send<IDragHandler>(drag, h => h.OnDrag(data));
                Frame();
            }
            if (down) Send<IPointerUpHandler>(down, h => h.OnPointerUp(data));
            if (under) Send<IDropHandler>(under, h => h.OnDrop(data));
            Send<IEndDragHandler>(drag, h => h.OnEndDrag(data));
            return true;
        }

        static bool Touch(GameObject go, params Vector2[] path)
        {
            var start = ScreenPoint(go);
            var cam = Camera.main;
            var reached = cam != null && Physics.RaycastAll(cam.ScreenPointToRay(start)).Any(h => h.transform.IsChildOf(go.transform));
            Input.mousePosition = start;
            Input.s_Held = true; Input.s_DownFrame = Time.frameCount + 1;
            Frame();
            foreach (var p in path) { Input.mousePosition = p; Frame(); }
            Input.s_Held = false;
            Frame();
            return reached;
        }

        static PointerEventData Pointer(GameObject go, Vector2 pos)
        {
            Input.mousePosition = pos;
            return new PointerEventData { position = pos, pressPosition = pos, pointerCurrentRaycast = new RaycastResult { gameObject = go } };
        }

        // A UI object's position is its screen point. A world object is seen through Camera.main: the centre of its
        // collider (else its position), or where a point of the collider is in view when something nearer hides the centre.
        public static Vector2 ScreenPoint(GameObject go)
        {
            var cam = Camera.main;
            if (go.transform is RectTransform || cam == null) return go.transform.position;
            var collider = go.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
            if (!collider) return cam.WorldToScreenPoint(go.transform.position);
            var b = collider.bounds;
            Vector2 center = cam.WorldToScreenPoint(b.center);
            for (int i = 0; i < 125; i++)
            {
                Vector2 p = i == 0 ? center : cam.WorldToScreenPoint(b.min + Vector3.Scale(b.size, new Vector3(i % 5 * 0.2f + 0.1f, i / 5 % 5 * 0.2f + 0.1f, i / 25 * 0.2f + 0.1f)));
                if (Physics.Raycast(cam.ScreenPointToRay(p), out var hit) && hit.transform.IsChildOf(go.transform)) return p;
            }
            return center;
        }

        static GameObject PickWorld(Vector2 screen)
        {
            var cam = Camera.main;
            return cam != null && Physics.Raycast(cam.ScreenPointToRay(screen), out var hit) ? hit.collider.gameObject : null;
        }

        // The first object from go up its parents with an active handler T.
        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.m_Components.Exists(c => c is T && (!(c is Behaviour b) || b.enabled))) return t.gameObject;
            return null;
        }

        static GameObject Send<T>(GameObject go, Action<T> call)
        {
            var target = Handler<T>(go);
            if (target) foreach (var c in target.m_Components.ToArray()) if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) Run(() => call(h));
            return target;
        }

        // ---------- registry and lifecycle ----------

        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static void Register(MonoBehaviour mb) { if (!mb.m_Registered) { mb.m_Registered = true; s_Behaviours.Add(mb); } }

        internal static IEnumerable<Component> Components(Type type) =>
            from go in s_Objects.ToArray() where go && go.activeInHierarchy from c in go.m_Components.ToArray() where type.IsInstanceOfType(c) select c;

        internal static void AwakeAndEnable(Component c)
        {
            if (!(c is MonoBehaviour mb) || Prefab.s_Suspend > 0) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; CallMessage(mb, "Awake"); }
            if (mb && mb.enabled && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.m_IsAsset || Prefab.s_Suspend > 0) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (go.activeInHierarchy && c) AwakeAndEnable(c);
            foreach (var ch in go.transform.m_Children.ToArray()) if (ch.gameObject.m_ActiveSelf && go.activeInHierarchy) Activate(ch.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && mb) { mb.StopAllCoroutines(); if (mb.enabled) CallMessage(mb, "OnDisable"); }
            foreach (var ch in go.transform.m_Children.ToArray()) if (ch.gameObject.m_ActiveSelf) Deactivate(ch.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_Awoken && mb.m_GameObject.activeInHierarchy && Prefab.s_Suspend == 0) CallMessage(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0, delay)));

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_IsAsset) Deactivate(go);
                DestroyTree(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnDisable");
                    CallMessage(mb, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else if (!(obj is Component))
            {
                if (obj is ScriptableObject) CallMessage(obj, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.m_Children.ToArray()) if (ch) DestroyTree(ch.gameObject);
            foreach (var c in go.m_Components)
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.m_Awoken) CallMessage(mb, "OnDestroy"); }
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        // ---------- coroutines ----------

        internal static void StartCoroutine(Coroutine c) { s_Coroutines.Add(c); Step(c); }

        // Runs the routine (and the routines it yields) to its next wait.
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { c.Stop(); return; }
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.Stop(); return; }
                if (c.m_Done) return;
                if (!moved) { c.m_Stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                if (cur is Coroutine other && other.m_Done) continue;
                c.m_Wait = cur;
                c.m_ReadyFrame = cur is WaitForEndOfFrame && s_InFrame && !s_EndOfFrame ? Time.frameCount : Time.frameCount + 1;
                c.m_ReadyTime = cur is WaitForSeconds w ? Time.time + w.m_Seconds : 0;
                return;
            }
        }

        // ---------- messages ----------

        // An instance method of the game's class (or its game base classes), as Unity finds messages.
        static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.ContainsGenericParameters);
            return s_Methods[key] = m;
        }

        static Action MakeAction(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null || m.ReturnType != typeof(void) ? () => { } : (Action)m.CreateDelegate(typeof(Action), mb);
        }

        static void Run(Action a) { try { a(); } catch (Exception e) { LogException(e); } }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        // Calls a message (Awake, OnEnable, Reset, ...) when the object's class declares it; a returned IEnumerator runs as a coroutine.
        internal static void CallMessage(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m != null && Invoke(target, m, args.Length == 0 ? null : args) is IEnumerator e && target is MonoBehaviour mb && mb.isActiveAndEnabled) mb.StartCoroutine(e);
        }

        internal static void LogException(Exception e) { Exceptions.Add(e); Debug.LogError(e); }

        // ---------- assemblies and types ----------

        static bool Skip(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard"
            || n.StartsWith("Newtonsoft") || n.StartsWith("xunit") || n.StartsWith("testhost") || n.StartsWith("NuGet") || n.StartsWith("JetBrains");

        // The loaded assemblies and their references, loaded recursively (framework assemblies left out).
        internal static List<Assembly> GameAssemblies()
        {
            var seen = new Dictionary<string, Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            if (Assembly.GetEntryAssembly() is Assembly entry) queue.Enqueue(entry);
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                var n = a.GetName().Name;
                if (a.IsDynamic || Skip(n) || seen.ContainsKey(n)) continue;
                seen[n] = a;
                foreach (var r in a.GetReferencedAssemblies())
                    if (!Skip(r.Name) && !seen.ContainsKey(r.Name)) try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
            }
            return seen.Values.ToList();
        }

        static Type[] SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        // A type by full or short name in the loaded assemblies.
        internal static Type FindType(string name)
        {
            if (s_Types == null || !s_Types.ContainsKey(name))
            {
                s_Types = new Dictionary<string, Type>();
                foreach (var t in GameAssemblies().SelectMany(SafeTypes).Where(t => t.FullName != null))
                {
                    s_Types[t.FullName] = t;
                    s_Types.TryAdd(t.Name, t);
                }
            }
            return s_Types.TryGetValue(name, out var r) ? r : null;
        }
    }
}
