// Stand-in for Unity's coroutines and yield instructions. A coroutine's first step runs inside
// StartCoroutine; later steps are run by Host: `null` after the next Update, WaitForSeconds in
// scaled time, WaitForEndOfFrame at the end of the frame, a nested routine when it has finished.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Routine }

        readonly MonoBehaviour m_owner;
        internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        internal float m_resumeTime;
        internal Coroutine m_waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Add(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal bool IsReady(Wait phase)
        {
            if (m_done) return false;
            switch (m_wait)
            {
                case Wait.NextFrame: return phase == Wait.NextFrame;
                case Wait.Seconds: return phase == Wait.NextFrame && Time.time >= m_resumeTime;
                case Wait.Routine: return phase == Wait.NextFrame && m_waitFor.m_done;
                default: return phase == m_wait;
            }
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack[m_stack.Count - 1];
                bool more = top.MoveNext();
                if (m_done) return;
                if (!more)
                {
                    m_stack.RemoveAt(m_stack.Count - 1);
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y == null) { m_wait = Wait.NextFrame; return; }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) { m_wait = Wait.Seconds; m_resumeTime = Time.time + ws.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { m_wait = Wait.EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { m_wait = Wait.FixedUpdate; return; }
                Coroutine other = y as Coroutine;
                if (other != null) { if (other.m_done) continue; m_wait = Wait.Routine; m_waitFor = other; return; }
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { m_stack.Add(nested); continue; }
                m_wait = Wait.NextFrame;
                return;
            }
        }
    }
}
