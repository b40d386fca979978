// Stand-in for the Unity engine: MonoBehaviour, ScriptableObject, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_Registered;
        [NonSerialized] internal Action m_Update, m_LateUpdate;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // Runs to the first yield at once; null (with an error logged) when the object is inactive, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject || !m_GameObject.activeInHierarchy || m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine ?? throw new NullReferenceException("routine is null"));
            m_Coroutines.Add(c);
            EngineHost.StartCoroutine(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Stack.Count > 0 && c.m_Root == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// Unlike Unity, where Coroutine, WaitForSeconds and WaitForEndOfFrame derive from
    /// YieldInstruction, these classes derive from nothing here.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_ReadyFrame;
        internal float m_ReadyTime;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; m_Stack.Push(routine); }
        internal void Stop() { m_Done = true; m_Stack.Clear(); m_Owner?.m_Coroutines.Remove(this); }
    }

    // Scaled time, as in Unity.
    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => Prefab.CreateScriptableObject(type, null);
    }
}
