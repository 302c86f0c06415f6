// Stands in for DOTween (DG.Tweening): tweens and sequences on a real timeline ticked by EngineHost.FrameTick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Easing curves (OutQuad is DOTween's default for tweeners).</summary>
    public enum Ease { Linear, OutQuad, OutSine, InExpo, OutExpo, OutQuart, OutQuint, InOutQuart, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Entry point: creates tweens and sequences and keeps the running ones, advanced once per engine frame.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, null, Lerp));
        }

        /// <summary>Kills every running tween (completing them first when asked); returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Nested) continue;
                t.Kill(complete);
                count++;
            }
            s_Tweens.Clear();
            return count;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            // Re-subscribing each time keeps exactly one subscription even if the host cleared its events.
            EngineHost.FrameTick -= Tick;
            EngineHost.FrameTick += Tick;
            EngineHost.Resetting -= OnResetting;
            EngineHost.Resetting += OnResetting;
            s_Tweens.Add(t);
            return t;
        }

        private static void Tick(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && !t.m_Nested && t.m_Playing) t.Advance(dt, true);
            }
            s_Tweens.RemoveAll(t => !t.m_Active || t.m_Nested);
        }

        private static void OnResetting()
        {
            foreach (Tween t in s_Tweens) t.m_Active = false;
            s_Tweens.Clear();
        }

        internal static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

        /// <summary>Runs a user callback the way DOTween's safe mode does: an exception is logged (EngineHost.Exceptions), not thrown.</summary>
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutQuart: return 1f - u * u * u * u;
                case Ease.OutQuint: return 1f - u * u * u * u * u;
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                default: return -t * (t - 2);
            }
        }
    }

    /// <summary>
    /// Common base of Tweener and Sequence: one cycle of m_Duration seconds, repeated m_Loops times (-1 forever).
    /// </summary>
    public abstract class Tween
    {
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnUpdate;
        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Nested;
        internal int m_CompletedLoops;
        /// <summary>Time inside the current cycle.</summary>
        internal float m_Position;

        /// <summary>Shows the tween moving from one point of its cycle to another (seconds, forward time).</summary>
        internal abstract void Render(float from, float to, bool callbacks);

        private float Actual(float cycleTime)
        {
            bool backward = m_LoopType == LoopType.Yoyo && m_CompletedLoops % 2 == 1;
            return backward ? m_Duration - cycleTime : cycleTime;
        }

        /// <summary>Moves the timeline dt seconds on, through loop ends, until the tween completes.</summary>
        internal void Advance(float dt, bool callbacks)
        {
            float remaining = dt;
            while (m_Active)
            {
                float toEnd = m_Duration - m_Position;
                float from = m_Position;
                if (remaining < toEnd)
                {
                    m_Position += remaining;
                    Render(Actual(from), Actual(m_Position), callbacks);
                    return;
                }
                m_Position = m_Duration;
                Render(Actual(from), Actual(m_Duration), callbacks);
                if (!m_Active) return;
                remaining -= toEnd;
                m_CompletedLoops++;
                if (m_Loops >= 0 && m_CompletedLoops >= m_Loops)
                {
                    DoKill();
                    return;
                }
                if (m_LoopType == LoopType.Restart) Render(m_Duration, 0f, false);
                m_Position = 0f;
                if (m_Duration <= 0f && m_Loops < 0) return;
            }
        }

        /// <summary>Jumps to the end (not for infinite loops) and ends the tween.</summary>
        internal void DoComplete(bool withCallbacks)
        {
            if (!m_Active || m_Nested || m_Loops < 0) return;
            Advance(float.PositiveInfinity, withCallbacks);
        }

        internal void DoGoto(float to, bool andPlay)
        {
            if (!m_Active || m_Nested) return;
            float full = m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops;
            to = Math.Max(0f, Math.Min(to, full));
            int loop = m_Duration > 0f ? (int)(to / m_Duration) : 0;
            if (m_Loops >= 0 && loop >= m_Loops) loop = Math.Max(0, m_Loops - 1);
            float from = Actual(m_Position);
            m_CompletedLoops = loop;
            m_Position = Math.Min(to - loop * m_Duration, m_Duration);
            Render(from, Actual(m_Position), false);
            m_Playing = andPlay;
        }

        internal virtual void DoKill()
        {
            m_Active = false;
            m_Playing = false;
        }
    }

    /// <summary>A tween of one value from its value at start-up to an end value.</summary>
    public abstract class Tweener : Tween
    {
        private bool m_Started;
        internal UnityEngine.Object m_Target;

        internal abstract void Startup();
        internal abstract void Apply(float f);

        internal override void Render(float from, float to, bool callbacks)
        {
            if (!ReferenceEquals(m_Target, null) && m_Target == null)
            {
                // Safe mode: a tween whose target was destroyed stops quietly.
                if (!m_Nested) DoKill();
                return;
            }
            try
            {
                if (!m_Started)
                {
                    m_Started = true;
                    Startup();
                }
                float f = m_Duration > 0f ? Math.Max(0f, Math.Min(1f, to / m_Duration)) : 1f;
                Apply(DOTween.Evaluate(m_Ease, f));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                if (!m_Nested) DoKill();
                return;
            }
            DOTween.Invoke(m_OnUpdate);
        }
    }

    /// <summary>Tweener of a value of type T read and written through a getter and a setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> m_Getter;
        private readonly DOSetter<T> m_Setter;
        private readonly T m_End;
        private readonly Func<T, T, float, T> m_Lerp;
        private T m_Start;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, UnityEngine.Object target, Func<T, T, float, T> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = endValue;
            m_Duration = Math.Max(0f, duration);
            m_Target = target;
            m_Lerp = lerp;
        }

        internal override void Startup() { m_Start = m_Getter(); }

        internal override void Apply(float f) { m_Setter(m_Lerp(m_Start, m_End, f)); }
    }

    /// <summary>A timeline of tweens, intervals and callbacks placed at fixed positions.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private List<Item> m_Sorted;
        private float m_LastInsert;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        internal void DoInsert(float at, Tween t)
        {
            // Inserting works at any time in this stub, even after the sequence has started,
            // whereas DOTween ignores inserts into a started sequence.
            m_LastInsert = at;
            if (t == null || !t.m_Active || t.m_Nested) return;
            t.m_Nested = true;
            // A nested tween always plays one cycle in this stub because its loop count is
            // overwritten, whereas DOTween keeps a nested tween's finite loops.
            t.m_Loops = 1;
            m_Items.Add(new Item { start = at, tween = t });
            m_Duration = Math.Max(m_Duration, at + t.m_Duration);
            m_Sorted = null;
        }

        internal void DoInsertCallback(float at, TweenCallback callback)
        {
            m_LastInsert = at;
            m_Items.Add(new Item { start = at, callback = callback });
            m_Duration = Math.Max(m_Duration, at);
            m_Sorted = null;
        }

        internal void DoAppendInterval(float interval)
        {
            m_LastInsert = m_Duration;
            m_Duration += Math.Max(0f, interval);
        }

        internal float Duration { get { return m_Duration; } }
        internal float LastInsert { get { return m_LastInsert; } }

        internal override void Render(float from, float to, bool callbacks)
        {
            if (m_Sorted == null) m_Sorted = m_Items.OrderBy(i => i.start).ToList();
            if (to >= from)
            {
                foreach (Item it in m_Sorted)
                {
                    if (!m_Active) return;
                    if (it.tween == null)
                    {
                        if (it.fired || it.start > to) continue;
                        it.fired = true;
                        if (callbacks) DOTween.Invoke(it.callback);
                    }
                    else if (it.start <= to && it.start + it.tween.m_Duration >= from)
                    {
                        it.tween.Render(Local(it, from), Local(it, to), callbacks);
                    }
                }
            }
            else
            {
                for (int i = m_Sorted.Count - 1; i >= 0; i--)
                {
                    Item it = m_Sorted[i];
                    if (it.tween == null)
                    {
                        if (it.start > to || to <= 0f) it.fired = false;
                    }
                    else if (it.start <= from && it.start + it.tween.m_Duration >= to)
                    {
                        it.tween.Render(Local(it, from), Local(it, to), false);
                    }
                }
            }
        }

        private static float Local(Item it, float position)
        {
            return Math.Max(0f, Math.Min(it.tween.m_Duration, position - it.start));
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Item it in m_Items)
            {
                if (it.tween != null) it.tween.DoKill();
            }
        }
    }
}
