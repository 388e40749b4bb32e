// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Returned by Resources.UnloadUnusedAssets, which has nothing to wait for here.
    public class AsyncOperation : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        float m_resumeTime;
        int m_yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal bool Alive => !m_done && !m_owner.m_destroyed && m_owner.gameObject.activeInHierarchy;

        internal bool WaitsForEndOfFrame => m_wait is WaitForEndOfFrame;

        // True when what it waits for is over (checked in the coroutine phase of a later frame).
        internal bool Ready()
        {
            if (Engine.FrameCount <= m_yieldFrame) return false;
            if (m_wait == null) return true;
            if (m_wait is WaitForSeconds) return Time.time >= m_resumeTime;
            var cy = m_wait as CustomYieldInstruction;
            if (cy != null) return !cy.keepWaiting;
            var co = m_wait as Coroutine;
            if (co != null) return co.m_done || !co.Alive;
            return true;
        }

        // Runs the iterator until its next yield.
        internal void Step()
        {
            Engine.s_coroutines.Remove(this);
            while (m_stack.Count > 0)
            {
                if (!Alive) { m_done = true; return; }
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    m_stack.Push((IEnumerator)y);
                    continue;
                }
                m_wait = y;
                m_yieldFrame = Engine.FrameCount;
                var ws = y as WaitForSeconds;
                if (ws != null) m_resumeTime = Time.time + ws.m_seconds;
                Engine.s_coroutines.Add(this);
                return;
            }
            m_done = true;
        }
    }
}
