// Stand-in for the Unity engine's Component and Behaviour.
using System;

namespace UnityEngine
{
    /// <summary>A part of a GameObject; its name is the object's name.</summary>
    public class Component : Object
    {
        [ThreadStatic] private static GameObject s_NextOwner;
        internal GameObject m_GameObject;

        public Component() { m_GameObject = s_NextOwner; s_NextOwner = null; }

        /// <summary>Makes a component of type for go (gameObject is already set inside its constructor).</summary>
        internal static Component Create(Type type, GameObject go)
        {
            s_NextOwner = go;
            try { return (Component)Activator.CreateInstance(type, true); }
            finally { s_NextOwner = null; }
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : ""; }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        /// <summary>What this component shows, for EngineHost.Show; null = nothing.</summary>
        protected internal virtual string ShownValue { get { return null; } }

        internal override void DestroyNow() { Lifecycle.DestroyComponent(this); }
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled) return;
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        internal void SetEnabledSilently(bool value) { m_Enabled = value; }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
