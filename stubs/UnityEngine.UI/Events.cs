// Stand-in for UnityEngine.Events' UnityEvent/UnityAction (Unity is not here): the listeners that the host wires stand for the scene's
// persistent ones, so Instantiate copies them (pointed at the copy) and the host's `call` runs only what a listener calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<D> where D : Delegate
    {
        private List<D> calls;
        private List<D> Calls => calls ??= new List<D>();
        public D[] Listeners => Calls.ToArray();
        public void AddListener(D call) => Calls.Add(call);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var call in Listeners) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in Listeners) call(arg0); }
    }
}
