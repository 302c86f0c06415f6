// Stand-in for the Unity engine's GameObject: components, activation and lookup by path.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene tree. Its transform is always a RectTransform. A placeholder (a scene
    /// or prefab loaded by name, and what the placeholder rule creates under it) makes missing
    /// components on GetComponent and fills its scripts' object fields.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>True for a prefab asset and while a clone is being built: no lifecycle runs.</summary>
        internal bool m_IsAsset;
        internal bool m_Placeholder;
        internal bool m_Destroying;
        /// <summary>Scene of a root object (children use their root's).</summary>
        internal SceneManagement.Scene m_Scene;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            SetName(name);
            m_IsAsset = asset;
            // Every object gets a RectTransform, where Unity gives a new GameObject a plain
            // Transform.
            m_Transform = (RectTransform)Component.Create(typeof(RectTransform), this);
            m_Components.Add(m_Transform);
            if (!asset) SceneManager.AddRoot(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }
        public SceneManagement.Scene scene { get { return transform.root.gameObject.m_Scene; } }
        internal bool IsLive { get { return !m_IsAsset && !m_Destroyed; } }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.HierarchyChanged(this, was);
        }

        public T GetComponent<T>()
        {
            Component found = Find(typeof(T));
            // On a placeholder, a missing component is added and returned, where Unity returns
            // null.
            if (found == null && m_Placeholder) found = AddMissing(typeof(T));
            return found is T ? (T)(object)found : default(T);
        }

        public Component GetComponent(Type type)
        {
            Component found = Find(type);
            // As in GetComponent<T>, a placeholder adds the missing component instead of giving
            // null.
            return found == null && m_Placeholder ? AddMissing(type) : found;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components) if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components) if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds a component; on a live active object its Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            Component c = Component.Create(type, this);
            m_Components.Add(c);
            if (!m_IsAsset)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) MonoBehaviour.Register(mb);
                if (m_Placeholder) Placeholder.Fill(c);
                if (activeInHierarchy) Lifecycle.Activate(c);
            }
            return c;
        }

        /// <summary>The active object with this name, or at this "a/b/c" path (leading "/" = from a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in SceneManager.LiveRoots())
            {
                GameObject found = FindActive(root, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindActive(GameObject go, string[] parts, bool fromRoot)
        {
            if (!go.m_ActiveSelf) return null;
            if (go.name == parts[parts.Length - 1] && PathMatches(go.m_Transform, parts, fromRoot)) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindActive(child.m_GameObject, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        private static bool PathMatches(Transform t, string[] parts, bool fromRoot)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.m_Parent)
            {
                if (t == null || t.m_GameObject.name != parts[i]) return false;
            }
            return !fromRoot || t == null;
        }

        internal Component Find(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        private Component AddMissing(Type type)
        {
            if (m_Destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters) return null;
            return AddComponent(type);
        }

        internal override void DestroyNow() { Lifecycle.DestroyObject(this); }
    }
}
