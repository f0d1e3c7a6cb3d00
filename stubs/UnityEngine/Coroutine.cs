// Stand-in for Unity's coroutines: Coroutine, YieldInstruction and the yield instructions
// (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, CustomYieldInstruction).
// A coroutine runs to its first yield at once; EngineLoop resumes it when what it yielded is over
// (null: next frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // An engine object that makes a coroutine wait while true (e.g. an AsyncOperation).
        internal virtual bool KeepWaiting
        {
            get { return false; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase
        {
            Frame,
            EndOfFrame,
            Other
        }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Phase m_Phase;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal YieldInstruction m_Wait;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (m_Phase == Phase.Other)
                {
                    return false;
                }
                if (m_Phase != Phase.Frame)
                {
                    return true;
                }
                return Time.frameCount >= m_ResumeFrame && Time.time >= m_ResumeTime && (m_Wait == null || !m_Wait.KeepWaiting);
            }
        }

        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0)
                {
                    Finish();
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    Finish();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                Wait(current);
                return;
            }
        }

        void Wait(object instruction)
        {
            m_Phase = Phase.Frame;
            m_ResumeFrame = Time.frameCount + 1;
            m_ResumeTime = 0f;
            m_Wait = null;
            if (instruction is WaitForSeconds)
            {
                m_ResumeTime = Time.time + ((WaitForSeconds)instruction).m_Seconds;
            }
            else if (instruction is WaitForEndOfFrame)
            {
                m_Phase = Phase.EndOfFrame;
            }
            else if (instruction is Coroutine)
            {
                Coroutine other = (Coroutine)instruction;
                if (!other.m_Done)
                {
                    m_Phase = Phase.Other;
                    other.m_Waiters.Add(this);
                }
            }
            else if (instruction is YieldInstruction)
            {
                m_Wait = (YieldInstruction)instruction;
            }
        }

        internal void Stop()
        {
            m_Done = true;
            EngineLoop.s_Coroutines.Remove(this);
        }

        void Finish()
        {
            Stop();
            foreach (Coroutine waiter in m_Waiters)
            {
                if (!waiter.m_Done)
                {
                    waiter.Step();
                }
            }
            m_Waiters.Clear();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f)
                {
                    m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait)
                {
                    m_WaitUntil = -1f;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntil = -1f;
        }
    }
}
