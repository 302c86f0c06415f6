// Stand-in for the Unity engine's player loop: the host (tests, example) drives frames, time, keys and the application's focus.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine. Each Frame: time advances by 1/Application.targetFrameRate
    /// (30 when &lt;= 0), pending scene loads complete, new behaviours Start, Update runs, coroutines
    /// resume, FrameTick is raised, end-of-frame coroutines resume, Destroy takes effect, and the keys
    /// pressed for this frame are released.
    /// </summary>
    public static partial class EngineHost
    {
        private static readonly object s_LogLock = new object();
        private static bool s_InFrame;

        /// <summary>"Class.field" -> length of that unset array field on placeholder scripts.</summary>
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

        /// <summary>"Class.field" -> name of the blank child (another field's object) that holds that field's blank child, instead of the script's own object.</summary>
        public static readonly Dictionary<string, string> FieldParents = new Dictionary<string, string>();

        /// <summary>"Class.field" -> class name of the project script that the prefab puts on that field's blank child.</summary>
        public static readonly Dictionary<string, string> FieldScripts = new Dictionary<string, string>();

        /// <summary>Prefab or scene name -> class name of the project script it holds, where that is not its own name.</summary>
        public static readonly Dictionary<string, string> PrefabScripts = new Dictionary<string, string>();

        /// <summary>"Class.field" of blank children that the prefab saves inactive (templates that copies are made from).</summary>
        public static readonly HashSet<string> InactiveFields = new HashSet<string>();

        /// <summary>Debug.Log* lines ("[Log] ", "[Warning] ", "[Error] ", "[Exception] ") and "[OpenURL] url", "[Quit]".</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Exceptions thrown by scripts' messages, coroutines and event handlers (also logged).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised once a frame, after the coroutines, with the frame's unscaled step in seconds.</summary>
        public static event Action<float> FrameTick;

        /// <summary>Raised at the end of Reset.</summary>
        public static event Action Resetting;

        /// <summary>
        /// Forgets every object and scene (without calling their scripts), time, input, coroutines and
        /// the log; the scene is "Main" again. PlayerPrefs stay on disk and are read again on next use.
        /// </summary>
        public static void Reset()
        {
            foreach (MonoBehaviour mb in MonoBehaviour.Snapshot()) mb.m_Destroyed = true;
            foreach (GameObject root in SceneManager.LiveRoots()) MarkDestroyed(root);
            SceneManager.ResetAll();
            MonoBehaviour.ResetAll();
            Coroutines.ResetAll();
            Object.ResetPending();
            Time.ResetAll();
            Input.ResetAll();
            Random.ResetAll();
            Application.ResetAll();
            Resources.ResetAll();
            PlayerPrefs.ResetAll();
            Placeholder.ResetCache();
            s_InFrame = false;
            lock (s_LogLock) Log.Clear();
            Exceptions.Clear();
            if (Resetting != null) Resetting();
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
            go.m_Destroyed = true;
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Frame called during a frame.");
            s_InFrame = true;
            try
            {
                Object.ProcessPendingDestroys();
                int rate = Application.targetFrameRate;
                float dt = 1f / (rate > 0 ? rate : 30);
                Time.Advance(dt);
                Input.BeginFrame();
                SceneManager.ProcessPendingLoads();
                Lifecycle.RunStarts();
                Lifecycle.RunUpdates();
                Coroutines.Resume(false);
                if (FrameTick != null)
                {
                    foreach (Delegate handler in FrameTick.GetInvocationList())
                    {
                        try { ((Action<float>)handler)(dt); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
                Coroutines.Resume(true);
                Object.ProcessPendingDestroys();
                Input.EndFrame();
            }
            finally { s_InFrame = false; }
        }

        /// <summary>Runs frames until seconds of (unscaled) time have passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.s_Time + seconds - 1e-6;
            while (Time.s_Time < end) Frame();
        }

        /// <summary>Runs frames until done() is true (checked before each frame) or maxSeconds passed; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.s_Time + maxSeconds - 1e-6;
            while (!done())
            {
                if (Time.s_Time >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>The live root objects: the active scene's and those kept by DontDestroyOnLoad.</summary>
        public static IEnumerable<GameObject> AllRootObjects() { return SceneManager.LiveRoots(); }

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        /// <summary>Calls OnApplicationFocus(focus) on every live behaviour that declares it.</summary>
        public static void ApplicationFocus(bool focus) { Lifecycle.SendToAll(true, focus); }

        internal static void AddLog(string line)
        {
            lock (s_LogLock) Log.Add(line);
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_LOG"))) Console.Error.WriteLine(line);
        }
    }
}
