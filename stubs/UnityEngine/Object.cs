// Stand-in for the Unity engine: UnityEngine.Object (name, destroyed objects compare equal to null, Destroy, Instantiate).
using System;

namespace UnityEngine
{
    [Serializable]
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name;
        [NonSerialized] internal readonly int m_InstanceID = ++s_NextID;
        static int s_NextID;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override string ToString() => (m_Destroyed ? "null" : name) + " (" + GetType().FullName + ")";

        public static implicit operator bool(Object o) => o is not null && !o.m_Destroyed;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.m_Destroyed;
            if (b is null) return a.m_Destroyed;
            return ReferenceEquals(a, b);
        }

        // Deferred to the end of the frame (or t seconds later), as in Unity.
        public static void Destroy(Object obj, float t = 0f) { if (obj) EngineHost.ScheduleDestroy(obj, t); }
        // One scene that is never unloaded: every object already lives until destroyed.
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Prefab.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Prefab.Clone(original, parent);
    }
}
