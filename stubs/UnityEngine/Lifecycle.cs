// Stand-in for the Unity engine's script lifecycle: Awake/OnEnable/OnDisable/OnDestroy on activation and destruction, Start and Update each frame.
using System.Collections;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Calls the scripts' message methods when objects change state and in the frame loop.</summary>
    internal static class Lifecycle
    {
        /// <summary>A component was added to (or its object became) active: Awake, OnEnable, OnBecameVisible.</summary>
        internal static void Activate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                mb.Send(mb.messages.Awake);
            }
            if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.m_OnEnabled)
            {
                mb.m_OnEnabled = true;
                mb.Send(mb.messages.OnEnable);
            }
            // OnBecameVisible here follows activation alone. In Unity it comes from a renderer
            // becoming seen by a camera, so a behaviour on an object without a renderer never gets
            // it.
            if (!mb.m_Visible && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_Visible = true;
                mb.Send(mb.messages.OnBecameVisible);
            }
        }

        /// <summary>go's activeSelf or parent changed; was = its activeInHierarchy before.</summary>
        internal static void HierarchyChanged(GameObject go, bool was)
        {
            if (!go.IsLive) return;
            bool now = go.activeInHierarchy;
            if (now && !was) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        private static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.activeInHierarchy && child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform) ActivateTree(child.m_GameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Coroutines.StopAll(mb);
                if (mb.m_Visible)
                {
                    mb.m_Visible = false;
                    mb.Send(mb.messages.OnBecameInvisible);
                }
                if (mb.m_OnEnabled)
                {
                    mb.m_OnEnabled = false;
                    mb.Send(mb.messages.OnDisable);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.gameObject == null || !mb.gameObject.IsLive || !mb.m_Awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.m_OnEnabled)
            {
                mb.m_OnEnabled = true;
                mb.Send(mb.messages.OnEnable);
            }
            else if (!mb.enabled && mb.m_OnEnabled)
            {
                mb.m_OnEnabled = false;
                mb.Send(mb.messages.OnDisable);
            }
        }

        /// <summary>Destroys go and its children: OnDisable (if active), OnDestroy (if awoken), then detached.</summary>
        internal static void DestroyObject(GameObject go)
        {
            if (go.m_Destroyed || go.m_Destroying) return;
            go.m_Destroying = true;
            if (go.IsLive && go.activeInHierarchy) DeactivateTree(go);
            DestroyTree(go);
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            else SceneManager.RemoveRoot(go);
        }

        private static void DestroyTree(GameObject go)
        {
            go.m_Destroying = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_Awoken && go.IsLive) mb.Send(mb.messages.OnDestroy);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted: destroy the GameObject instead.");
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && c.gameObject != null && c.gameObject.IsLive)
            {
                if (mb.m_OnEnabled)
                {
                    mb.m_OnEnabled = false;
                    mb.Send(mb.messages.OnDisable);
                }
                Coroutines.StopAll(mb);
                if (mb.m_Awoken) mb.Send(mb.messages.OnDestroy);
            }
            if (c.gameObject != null) c.gameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        /// <summary>Start for each enabled, active behaviour that has not started (also those created by a Start).</summary>
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in MonoBehaviour.Snapshot())
                {
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.IsLive || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    any = true;
                    IEnumerator routine = mb.Send(mb.messages.Start) as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
                if (!any) return;
            }
        }

        internal static void RunUpdates()
        {
            foreach (MonoBehaviour mb in MonoBehaviour.Snapshot())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.messages.Update != null && mb.isActiveAndEnabled) mb.Send(mb.messages.Update);
            }
        }

        /// <summary>Sends a one-argument application message to every live behaviour that declares it.</summary>
        internal static void SendToAll(bool focusMessage, bool value)
        {
            foreach (MonoBehaviour mb in MonoBehaviour.Snapshot())
            {
                if (mb.m_Destroyed || !mb.m_Awoken) continue;
                mb.Send(focusMessage ? mb.messages.OnApplicationFocus : mb.messages.OnApplicationPause, value);
            }
        }
    }
}
