// Stand-in for the Unity engine: the player loop a host drives (boot, frames, clock, destroys, UI input).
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
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Dictionary<string, Type> s_Types;
        static bool s_InFrame, s_EndOfFrame, s_ShuttingDown;

        class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

        /// <summary>Exceptions thrown by game code that the loop caught and logged (as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool IsBooted { get; private set; }

        // ---------- host API ----------

        /// <summary>Starts the game as Unity does: calls every [RuntimeInitializeOnLoadMethod] of the loaded assemblies.</summary>
        public static void Boot()
        {
            if (IsBooted) return;
            IsBooted = true;
            var methods = new List<(int order, MethodInfo m)>();
            foreach (var a in GameAssemblies())
                foreach (var t in SafeTypes(a))
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr == null || m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
                        int order;
                        switch (attr.loadType)
                        {
                            case RuntimeInitializeLoadType.SubsystemRegistration: order = 0; break;
                            case RuntimeInitializeLoadType.AfterAssembliesLoaded: order = 1; break;
                            case RuntimeInitializeLoadType.BeforeSplashScreen: order = 2; break;
                            case RuntimeInitializeLoadType.BeforeSceneLoad: order = 3; break;
                            default: order = 4; break;
                        }
                        methods.Add((order, m));
                    }
            bool sceneLoaded = false;
            foreach (var (order, m) in methods.OrderBy(x => x.order))
            {
                if (order == 4 && !sceneLoaded) { sceneLoaded = true; SceneManagement.SceneManager.OnBoot(); }
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            }
            if (!sceneLoaded) SceneManagement.SceneManager.OnBoot();
        }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, destroys.</summary>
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
                        var start = FindMessage(mb.GetType(), "Start");
                        if (start == null) continue;
                        var r = Invoke(mb, start, null);
                        if (r is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
                    }
                foreach (var mb in snapshot)
                    if (mb.m_Started && mb.isActiveAndEnabled)
                    {
                        if (mb.m_Update == null) mb.m_Update = MakeAction(mb, "Update");
                        Run(mb.m_Update);
                    }
                RunInvokes();
                foreach (var c in s_Coroutines.ToArray())
                {
                    if (c.m_Done || c.m_Wait is WaitForEndOfFrame || Time.frameCount < c.m_ReadyFrame) continue;
                    if (c.m_Wait is WaitForSeconds && Time.time < c.m_ReadyTime) continue;
                    if (c.m_Wait is Coroutine other && !other.m_Done) continue;
                    Step(c);
                }
                foreach (var mb in snapshot)
                    if (mb.m_Started && mb.isActiveAndEnabled)
                    {
                        if (mb.m_LateUpdate == null) mb.m_LateUpdate = MakeAction(mb, "LateUpdate");
                        Run(mb.m_LateUpdate);
                    }
                s_EndOfFrame = true;
                foreach (var c in s_Coroutines.ToArray())
                    if (!c.m_Done && c.m_Wait is WaitForEndOfFrame && Time.frameCount >= c.m_ReadyFrame) Step(c);
                s_Coroutines.RemoveAll(c => c.m_Done);
                for (int i = 0; i < s_Destroys.Count; i++)
                    if (s_Destroys[i].Value <= Time.time) { var o = s_Destroys[i].Key; s_Destroys.RemoveAt(i--); if (o) DestroyNow(o); }
                Input.EndFrame();
            }
            finally { s_InFrame = false; s_EndOfFrame = false; }
        }

        public static void Run(int frames, float deltaTime = 1f / 30f) { for (int i = 0; i < frames; i++) Frame(deltaTime); }

        /// <summary>Moves the clock by the given seconds in frames of at most deltaTime.</summary>
        public static void Advance(float seconds, float deltaTime = 1f / 30f)
        {
            while (seconds > 1e-6f) { var dt = Math.Min(deltaTime, seconds); Frame(dt); seconds -= dt; }
        }

        /// <summary>Quits as Unity does (OnApplicationQuit), destroys every object, resets the loop, clock and caches.</summary>
        public static void Shutdown()
        {
            s_ShuttingDown = true;
            try
            {
                foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Awoken && mb) CallMessage(mb, "OnApplicationQuit");
                Application.RaiseQuitting();
                for (int pass = 0; pass < 3 && s_Objects.Exists(go => go); pass++)
                    foreach (var go in s_Objects.ToArray()) if (go && go.transform.m_Parent == null) DestroyNow(go);
            }
            finally
            {
                s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_Invokes.Clear();
                Time.Reset(); Input.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Application.Reset();
                SceneManagement.SceneManager.Reset(); EventSystem.current = null;
                IsBooted = false; s_ShuttingDown = false;
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour, as a device does when the app goes to the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Awoken && mb) CallMessage(mb, "OnApplicationPause", paused);
        }

        /// <summary>Holds (or releases) the mouse button at a screen point; the next frame sees GetMouseButtonDown/Up.</summary>
        public static void SetMouse(Vector2 screenPosition, bool held) => Input.SetMouse(screenPosition, held);

        /// <summary>Presses a key for the next frame (GetKeyDown/GetKey true during it).</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>The screen point of an object: a UI object's position, or a world object seen by Camera.main.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            var p = go.transform.position;
            if (go.transform is RectTransform)
            {
                var canvas = go.GetComponentInParent<Canvas>(true);
                if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null) return canvas.worldCamera.WorldToScreenPoint(p);
                return p;
            }
            var cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(p) : (Vector2)p;
        }

        /// <summary>Taps a UI object: pointer down, up and click go to its (or its parents') handlers. False when nothing handled it.</summary>
        public static bool Click(GameObject go)
        {
            if (!go || !go.activeInHierarchy) return false;
            var data = NewPointer(go, ScreenPoint(go));
            data.eligibleForClick = true; data.clickCount = 1;
            var down = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = down ?? click; data.rawPointerPress = go;
            if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            bool clicked = click != null && click.activeInHierarchy && ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
            return clicked || down != null;
        }

        /// <summary>
        /// Drags a UI object: pointer down, initialize-potential-drag, begin drag, a drag step per path point and one at the
        /// drop point, pointer up, drop on the drop target's IDropHandler (or on the world object hit at the last point), end drag.
        /// pointerCurrentRaycast.gameObject is the object under the pointer (the drop target at the end).
        /// </summary>
        public static bool Drag(GameObject source, GameObject dropTarget, params Vector2[] path)
        {
            if (!source || !source.activeInHierarchy) return false;
            var start = ScreenPoint(source);
            var data = NewPointer(source, start);
            Input.SetMouse(start, true);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(source, data, ExecuteEvents.pointerDownHandler);
            var drag = ExecuteEvents.GetEventHandler<IDragHandler>(source) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(source);
            if (drag == null) { Input.SetMouse(start, false); return false; }
            data.pointerDrag = drag;
            ExecuteEvents.Execute(drag, data, ExecuteEvents.initializePotentialDrag);
            data.dragging = true; data.eligibleForClick = false;
            ExecuteEvents.Execute(drag, data, ExecuteEvents.beginDragHandler);
            var points = new List<Vector2>(path ?? new Vector2[0]);
            var end = dropTarget ? ScreenPoint(dropTarget) : points.Count > 0 ? points[points.Count - 1] : start;
            if (points.Count == 0 || points[points.Count - 1] != end) points.Add(end);
            GameObject under = null;
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                data.delta = p - data.position; data.position = p; Input.SetMouse(p, true);
                under = i == points.Count - 1 && dropTarget ? dropTarget : PickWorld(p);
                data.pointerCurrentRaycast = new RaycastResult { gameObject = under, screenPosition = p, worldPosition = under ? under.transform.position : Vector3.zero };
                data.pointerEnter = under;
                if (data.pointerDrag) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (under) ExecuteEvents.ExecuteHierarchy(under, data, ExecuteEvents.dropHandler);
            if (data.pointerDrag) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            Input.SetMouse(end, false);
            return true;
        }

        static PointerEventData NewPointer(GameObject go, Vector2 pos)
        {
            Input.SetMouse(pos, Input.GetMouseButton(0));
            var data = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left };
            data.pointerCurrentRaycast = data.pointerPressRaycast = new RaycastResult { gameObject = go, screenPosition = pos, worldPosition = go.transform.position };
            data.pointerEnter = go;
            return data;
        }

        static GameObject PickWorld(Vector2 screen)
        {
            var cam = Camera.main;
            return cam != null && Physics.Raycast(cam.ScreenPointToRay(screen), out var hit) ? hit.collider.gameObject : null;
        }

        // ---------- registry and lifecycle (used by the stand-in) ----------

        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static void Register(MonoBehaviour mb) { if (!mb.m_Registered) { mb.m_Registered = true; s_Behaviours.Add(mb); } }
        internal static GameObject[] AllObjects() => s_Objects.ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in s_Objects.ToArray())
            {
                if (!go || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && c) yield return c;
            }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (c is ParticleSystem ps && !ps.m_Awoken) { ps.m_Awoken = true; ps.OnAwake(); }
            if (!(c is MonoBehaviour mb) || Prefab.s_Suspend > 0) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Register(mb);
                CallMessage(mb, "Awake");
            }
            if (mb && mb.enabled && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.m_IsAsset || Prefab.s_Suspend > 0) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c) AwakeAndEnable(c);
            }
            foreach (var ch in go.transform.m_Children.ToArray())
                if (ch.gameObject.m_ActiveSelf && go.activeInHierarchy) Activate(ch.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled) CallMessage(mb, "OnDisable");
                }
            foreach (var ch in go.transform.m_Children.ToArray())
                if (ch.gameObject.m_ActiveSelf) Deactivate(ch.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_Awoken && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy && Prefab.s_Suspend == 0)
                CallMessage(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_IsAsset) Deactivate(go);
                DestroyTree(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (obj is Transform t) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    mb.StopAllCoroutines(); CancelInvoke(mb, null);
                    if (mb.enabled && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnDisable");
                    CallMessage(mb, "OnDestroy");
                }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
                if (c is MonoBehaviour m2) s_Behaviours.Remove(m2);
            }
            else
            {
                if (obj is ScriptableObject) CallMessage(obj, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.m_Children.ToArray()) if (!ch.gameObject.m_Destroyed) DestroyTree(ch.gameObject);
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines(); CancelInvoke(mb, null);
                    if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                    s_Behaviours.Remove(mb);
                }
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            if (!s_ShuttingDown) s_Objects.Remove(go);
        }

        // ---------- coroutines ----------

        internal static void StartCoroutine(Coroutine c) { s_Coroutines.Add(c); Step(c); }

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
                c.m_Wait = cur;
                c.m_ReadyFrame = Time.frameCount + 1;
                if (cur is WaitForSeconds w) c.m_ReadyTime = Time.time + w.m_Seconds;
                else if (cur is WaitForEndOfFrame && s_InFrame && !s_EndOfFrame) c.m_ReadyFrame = Time.frameCount;
                else if (cur is Coroutine other && other.m_Done) continue;
                return;
            }
        }

        // ---------- Invoke ----------

        internal static void ScheduleInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            s_Invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_Invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => s_Invokes.Exists(i => i.owner == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.time > Time.time || !s_Invokes.Contains(i)) continue;
                if (!i.owner) { s_Invokes.Remove(i); continue; }
                if (i.repeat > 0) i.time += i.repeat; else s_Invokes.Remove(i);
                if (i.owner.isActiveAndEnabled || i.repeat <= 0) SendMessageTo(i.owner, i.method, null);
            }
        }

        // ---------- messages ----------

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.ContainsGenericParameters);
                if (m != null) break;
            }
            return s_Methods[key] = m;
        }

        static MethodInfo FindMessage(Type type, string name) => FindMethod(type, name, 0);

        static Action MakeAction(MonoBehaviour mb, string name)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null || m.ReturnType != typeof(void)) return () => { };
            return (Action)m.CreateDelegate(typeof(Action), mb);
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
        }

        /// <summary>Calls a Unity message (Awake, OnEnable, Reset, ...) on a behaviour or scriptable object if it declares it.</summary>
        internal static void CallMessage(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return;
            var r = Invoke(target, m, args.Length == 0 ? null : args);
            if (r is IEnumerator e && target is MonoBehaviour mb && mb.isActiveAndEnabled) mb.StartCoroutine(e);
        }

        internal static bool SendMessageTo(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, 1);
            if (m == null || (value == null ? m.GetParameters()[0].ParameterType.IsValueType : !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            var r = Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (r is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
            return true;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---------- assemblies and types ----------

        static bool SkipName(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("Newtonsoft")
            || n.StartsWith("xunit") || n.StartsWith("testhost") || n.StartsWith("NuGet") || n.StartsWith("JetBrains") || n.StartsWith("Castle") || n.StartsWith("Moq");

        /// <summary>The loaded assemblies and their references, loaded recursively (framework assemblies left out).</summary>
        internal static List<Assembly> GameAssemblies()
        {
            var seen = new Dictionary<string, Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var entry = Assembly.GetEntryAssembly();
            if (entry != null) queue.Enqueue(entry);
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                var n = a.GetName().Name;
                if (a.IsDynamic || SkipName(n) || seen.ContainsKey(n)) continue;
                seen[n] = a;
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (SkipName(r.Name) || seen.ContainsKey(r.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
            }
            return seen.Values.ToList();
        }

        static Type[] SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        /// <summary>Finds a type by full or short name in the loaded assemblies.</summary>
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_Types == null || !s_Types.ContainsKey(name))
            {
                var map = new Dictionary<string, Type>();
                foreach (var a in GameAssemblies())
                    foreach (var t in SafeTypes(a))
                    {
                        if (t.FullName == null) continue;
                        map[t.FullName] = t;
                        if (!map.ContainsKey(t.Name)) map[t.Name] = t;
                    }
                s_Types = map;
            }
            return s_Types.TryGetValue(name, out var r) ? r : null;
        }
    }
}
