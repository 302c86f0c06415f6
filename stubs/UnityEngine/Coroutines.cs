// Stand-in for the Unity engine's coroutines and yield instructions, resumed by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the engine's yield instructions.</summary>
    public class YieldInstruction { }

    /// <summary>Waits the given scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame, after every Update and coroutine.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield instruction that waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>Waits until the predicate is true.</summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    /// <summary>An operation that finishes later (scene load, request); a coroutine can wait for it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            if (completed != null) completed(this);
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_ResumeAt;
        internal bool m_Done;
    }

    /// <summary>Starts, resumes and stops coroutines.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private const int StepLimit = 100000;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.gameObject == null || !owner.gameObject.IsLive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray()) if (ReferenceEquals(c.m_Owner, owner)) Finish(c);
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Running.Remove(co);
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine co)
        {
            co.m_Wait = null;
            for (int steps = 0; !co.m_Done; steps++)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    ResumeWaiters(co);
                    return;
                }
                if (steps > StepLimit)
                {
                    Debug.LogError("Coroutine of " + co.m_Owner.name + " made no progress in a frame; it waits for the next.");
                    Wait(co, null);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator) { co.m_Stack.Push((IEnumerator)yielded); continue; }
                if (yielded is Coroutine && ((Coroutine)yielded).m_Done) continue;
                if (top is CustomYieldInstruction) yielded = null;
                Wait(co, yielded);
                return;
            }
        }

        /// <summary>Coroutines waiting for co go on at once, as in Unity.</summary>
        private static void ResumeWaiters(Coroutine co)
        {
            foreach (Coroutine waiter in s_Running.ToArray())
            {
                if (waiter.m_Wait == co && !waiter.m_Done && !waiter.m_Owner.m_Destroyed && waiter.m_Owner.gameObject.activeInHierarchy) Step(waiter);
            }
        }

        private static void Wait(Coroutine co, object yielded)
        {
            co.m_Wait = yielded;
            co.m_WaitFrame = Time.frameCount;
            WaitForSeconds seconds = yielded as WaitForSeconds;
            if (seconds != null) co.m_ResumeAt = Time.s_Time + seconds.m_Seconds;
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object wait = co.m_Wait;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is Coroutine) return ((Coroutine)wait).m_Done;
            if (co.m_WaitFrame >= Time.frameCount) return false;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (wait is WaitForSeconds) return Time.s_Time >= co.m_ResumeAt - 1e-6;
            return true;
        }

        /// <summary>Resumes every coroutine whose wait is over (endOfFrame: those waiting for the end of the frame).</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done || !Ready(co, endOfFrame)) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                Step(co);
            }
        }

        internal static void ResetAll() { s_Running.Clear(); }
    }
}
