// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Only runtime listeners: calls set up in the inspector are not kept or invoked.
        /// </summary>
        [NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();
        List<UnityAction> Listeners => m_Listeners ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveAllListeners() => Listeners.Clear();
        public void Invoke() { foreach (var d in Listeners.ToArray()) d(); }
    }
}
