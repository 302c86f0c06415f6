// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes loaded by name as placeholders, and the root objects of each.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene.</summary>
    public struct Scene : IEquatable<Scene>
    {
        internal readonly int m_Handle;
        private readonly string m_Name;

        internal Scene(int handle, string name) { m_Handle = handle; m_Name = name; }

        public string name { get { return m_Name; } }

        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
        public override int GetHashCode() { return m_Handle; }
        public override string ToString() { return m_Name; }
    }

    /// <summary>
    /// Scene loading. A load completes at the start of the next frame: every root object not kept by
    /// DontDestroyOnLoad is destroyed, and the new scene holds one placeholder root named after it
    /// with the script of that class name (if any). There is an initial scene "Main".
    /// </summary>
    public static class SceneManager
    {
        private const int KeepHandle = -1;
        private static readonly Scene s_Keep = new Scene(KeepHandle, "DontDestroyOnLoad");
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_Pending = new List<KeyValuePair<string, AsyncOperation>>();
        private static int s_NextHandle = 2;
        private static Scene s_Active = new Scene(1, "Main");

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        /// <summary>Loads sceneName at the next frame; the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            s_Pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
            return operation;
        }

        internal static void ProcessPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_Pending[0];
                s_Pending.RemoveAt(0);
                Scene old = s_Active;
                for (int pass = 0; pass < 3; pass++)
                {
                    foreach (GameObject root in s_Roots.ToArray())
                    {
                        if (root.m_Scene.m_Handle != KeepHandle) Object.DestroyImmediate(root);
                    }
                }
                s_Active = new Scene(s_NextHandle++, load.Key);
                Placeholder.Create(load.Key, load.Key, null, true);
                load.Value.Finish();
                if (activeSceneChanged == null) continue;
                foreach (Delegate handler in activeSceneChanged.GetInvocationList())
                {
                    try { ((UnityAction<Scene, Scene>)handler)(old, s_Active); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        internal static void AddRoot(GameObject go) { AddRoot(go, s_Active); }

        internal static void AddRoot(GameObject go, Scene scene)
        {
            go.m_Scene = scene;
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static void KeepRoot(GameObject go) { if (s_Roots.Contains(go)) go.m_Scene = s_Keep; }

        /// <summary>The live root objects: the loaded scene's and the kept ones.</summary>
        internal static List<GameObject> LiveRoots()
        {
            s_Roots.RemoveAll(go => go.m_Destroyed);
            return new List<GameObject>(s_Roots);
        }

        /// <summary>Forgets every object and scene, without calling scripts; the scene is "Main" again.</summary>
        internal static void ResetAll()
        {
            s_Pending.Clear();
            s_Roots.Clear();
            s_NextHandle = 2;
            s_Active = new Scene(1, "Main");
            activeSceneChanged = null;
        }
    }
}
