// Stand-in for the Unity engine's Object: names, "destroyed equals null", Destroy, DontDestroyOnLoad, Instantiate.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Root of engine objects. A destroyed object compares equal to null, as in Unity.
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    public class Object
    {
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private string m_Name = "";
        internal bool m_Destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && m_Destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroys obj at the end of the current frame (a GameObject with its children).</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null || s_PendingDestroy.Contains(obj)) return;
            s_PendingDestroy.Add(obj);
        }

        /// <summary>Destroys obj at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            s_PendingDestroy.Remove(obj);
            obj.DestroyNow();
        }

        /// <summary>Keeps the root of target's object across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            SceneManager.KeepRoot(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }

        /// <summary>The first live object of type T in the loaded scenes, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in SceneManager.LiveRoots())
            {
                T found = FindInTree<T>(root);
                if (found != null) return found;
            }
            return null;
        }

        private static T FindInTree<T>(GameObject go) where T : Object
        {
            if (!go.activeInHierarchy) return null;
            foreach (Component c in go.m_Components) if (c is T && !c.m_Destroyed) return (T)(Object)c;
            foreach (Transform child in go.transform.m_Children)
            {
                T found = FindInTree<T>(child.gameObject);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Actually destroys the object (GameObject and Component override this).</summary>
        internal virtual void DestroyNow() { m_Destroyed = true; }

        /// <summary>Runs the destroys requested with Destroy (also those made during the run).</summary>
        internal static void ProcessPendingDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                if (!obj.m_Destroyed) obj.DestroyNow();
            }
        }

        internal static void ResetPending() { s_PendingDestroy.Clear(); }
    }

    /// <summary>Marks a private field as serialized (placeholders fill it like a public one).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
