// Stand-in for UnityEngine.Events.UnityEventBase/UnityEvent/UnityEvent<T0>: runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Only listeners added by AddListener are kept; unlike Unity, there are no persistent
    /// listeners and no RemoveListener.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();
        private Delegate[] m_ExecutingCalls;

        protected void AddCall(Delegate call)
        {
            m_Calls.Add(call);
            m_ExecutingCalls = null;
        }

        // A listener added during Invoke is called from the next Invoke on, as in Unity.
        protected Delegate[] PrepareInvoke() => m_ExecutingCalls ??= m_Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke())
                ((UnityAction)call)?.Invoke();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke())
                ((UnityAction<T0>)call)?.Invoke(arg0);
        }
    }
}
