// Stand-in for the Unity engine's MonoBehaviour: script base, message methods found by reflection, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every script. Its message methods (Awake, OnEnable, Start, Update, OnDisable,
    /// OnDestroy, OnBecameVisible/Invisible, OnApplicationFocus/Pause), private ones included, are
    /// found by reflection and called by the engine's lifecycle and frame loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnabled;
        internal bool m_Visible;
        private Messages m_Messages;

        internal Messages messages { get { return m_Messages ?? (m_Messages = Messages.For(GetType())); } }

        /// <summary>Starts routine; its first step runs at once. Null (with an error logged) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        internal static void Register(MonoBehaviour mb) { s_All.Add(mb); }

        /// <summary>The live behaviours in creation order (destroyed ones are dropped).</summary>
        internal static List<MonoBehaviour> Snapshot()
        {
            s_All.RemoveAll(mb => mb.m_Destroyed);
            return new List<MonoBehaviour>(s_All);
        }

        internal static void ResetAll() { s_All.Clear(); }

        /// <summary>Calls a message method; an exception is logged, as Unity does, and does not escape.</summary>
        internal object Send(MethodInfo method, params object[] args)
        {
            if (method == null) return null;
            try { return method.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
    }

    /// <summary>The message methods a script type declares (most derived first, private included).</summary>
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();
        public MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnBecameVisible, OnBecameInvisible, OnApplicationFocus, OnApplicationPause;

        public static Messages For(Type type)
        {
            Messages m;
            if (s_Cache.TryGetValue(type, out m)) return m;
            m = new Messages();
            m.Awake = Find(type, "Awake");
            m.OnEnable = Find(type, "OnEnable");
            m.Start = Find(type, "Start");
            m.Update = Find(type, "Update");
            m.OnDisable = Find(type, "OnDisable");
            m.OnDestroy = Find(type, "OnDestroy");
            m.OnBecameVisible = Find(type, "OnBecameVisible");
            m.OnBecameInvisible = Find(type, "OnBecameInvisible");
            m.OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool));
            m.OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
            s_Cache[type] = m;
            return m;
        }

        private static MethodInfo Find(Type type, string name, params Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, flags, null, parameters, null);
                if (method != null && !method.IsAbstract && !method.ContainsGenericParameters) return method;
            }
            return null;
        }
    }
}
