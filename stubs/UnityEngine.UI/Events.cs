// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners called in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();
        protected void Add(Delegate call) { if (call != null) calls.Add(call); }
        protected void Remove(Delegate call) => calls.RemoveAll(c => c.Equals(call));
        // Listeners added or removed while invoking take effect from the next Invoke.
        protected Delegate[] Snapshot() => calls.ToArray();
        // The listeners added by code, read-only (for the host, to find the button bound to a handler).
        public IReadOnlyList<Delegate> Listeners => calls;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Snapshot()) c(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Snapshot()) c(arg0); }
    }
}
