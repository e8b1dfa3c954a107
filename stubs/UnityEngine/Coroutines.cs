// Stand-in for the Unity engine: coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime) and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>
    /// This stub derives from YieldInstruction. In Unity, WaitForSecondsRealtime is a
    /// CustomYieldInstruction whose keepWaiting the scheduler polls.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        bool m_Nested;
        object m_Wait;
        int m_Frame, m_Ran;
        double m_Until;
        bool m_Timed, m_Realtime;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_All.Add(c);
            c.Step();
            return c;
        }

        // Ends this coroutine and the routine it runs nested (a yielded IEnumerator, not a yielded Coroutine).
        internal void Stop()
        {
            m_Done = true;
            if (m_Wait is Coroutine c && c.m_Nested) c.Stop();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All)
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }

        void Step()
        {
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || m_Done) { m_Done = true; return; }
            object y = m_Routine.Current;
            m_Frame = Engine.s_FrameCount;
            m_Wait = null;
            m_Timed = false;
            if (y is WaitForSeconds w) { m_Timed = true; m_Realtime = false; m_Until = Time.s_Time + w.m_Seconds; }
            else if (y is WaitForSecondsRealtime r) { m_Timed = true; m_Realtime = true; m_Until = Time.s_UnscaledTime + r.m_Seconds; }
            else if (y is IEnumerator e) { Coroutine nested = Start(m_Owner, e); nested.m_Nested = true; m_Wait = nested; }
            else if (y is Coroutine || y is AsyncOperation) m_Wait = y;
        }

        bool Ready()
        {
            if (Engine.s_FrameCount <= m_Frame || m_Ran == Engine.s_FrameCount) return false;
            if (m_Wait is Coroutine c) return c.m_Done;
            if (m_Wait is AsyncOperation op) return op.isDone;
            if (m_Timed) return (m_Realtime ? Time.s_UnscaledTime : Time.s_Time) >= m_Until - 1e-5;
            return true;
        }

        // Runs once a frame, after Update: resumes every coroutine whose wait is over (one waiting on a coroutine
        // that ends in this pass resumes in the same frame).
        internal static void RunAll()
        {
            for (bool again = true; again; )
            {
                again = false;
                foreach (Coroutine c in s_All.ToArray())
                {
                    if (c.m_Done) continue;
                    if (!Object.Alive(c.m_Owner) || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                    if (!c.Ready()) continue;
                    c.m_Ran = Engine.s_FrameCount;
                    c.Step();
                    again |= c.m_Done;
                }
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}
