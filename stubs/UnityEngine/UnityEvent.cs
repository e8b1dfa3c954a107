// Stand-in for the Unity engine: UnityEngine.Events, UnityAction delegates and UnityEvent lists of listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // The listeners; a serialized field, so a clone of the owner gets its own copy of the list.
        [SerializeField] internal List<Delegate> m_Calls = new List<Delegate>();

        internal void Add(Delegate call) { if (call != null) m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        internal Delegate[] Calls() => m_Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
    }
}
