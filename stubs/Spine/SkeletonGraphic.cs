// Stands in for Spine.Unity.SkeletonGraphic (spine-unity): a UI skeleton renderer that keeps its animation state and draws nothing.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// UI graphic of a Spine skeleton. Initialize creates the AnimationState, which advances with the engine
    /// frames while the object is active; Show lists the animation on track 0.
    /// </summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        private static readonly List<SkeletonGraphic> m_Live = new List<SkeletonGraphic>();

        private Spine.AnimationState m_State;
        private bool m_Valid;

        /// <summary>Null until Initialize.</summary>
        public Spine.AnimationState AnimationState { get { return m_State; } }

        /// <summary>Builds a new state unless one is already valid and overwrite is false.</summary>
        public void Initialize(bool overwrite)
        {
            if (m_Valid && !overwrite) return;
            m_State = new Spine.AnimationState();
            m_Valid = true;
            EngineHost.FrameTick -= Tick;
            EngineHost.FrameTick += Tick;
            EngineHost.Resetting -= OnResetting;
            EngineHost.Resetting += OnResetting;
            if (!m_Live.Contains(this)) m_Live.Add(this);
        }

        /// <summary>Drops the skeleton and its playing animations; the state object stays.</summary>
        public void Clear()
        {
            m_Valid = false;
            if (m_State != null) m_State.ClearTracks();
        }

        protected internal override string ShownValue
        {
            get
            {
                TrackEntry entry = m_State != null ? m_State.Current(0) : null;
                return entry != null ? entry.Animation.Name : null;
            }
        }

        private static void Tick(float dt)
        {
            m_Live.RemoveAll(g => g == null);
            foreach (SkeletonGraphic g in m_Live.ToArray())
            {
                if (g != null && g.m_State != null && g.enabled && g.gameObject.activeInHierarchy) g.m_State.Update(dt);
            }
        }

        private static void OnResetting()
        {
            m_Live.Clear();
        }
    }
}
