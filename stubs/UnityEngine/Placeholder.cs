// Stand-in for the Unity engine's scene and prefab contents: the placeholder rule (blank objects holding the script of the same name).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Scenes and prefabs are not written: one loaded by name is a blank placeholder object holding
    /// the project's MonoBehaviour of that class name (or of the one EngineHost.PrefabScripts names for
    /// it). Before a placeholder script's Awake, its unset serialized object fields get blank child
    /// objects named after them, and its sound fields blank clips named after them.
    /// </summary>
    internal static class Placeholder
    {
        private static readonly Dictionary<string, Type> s_Scripts = new Dictionary<string, Type>();
        private static int s_AssemblyCount = -1;
        private static readonly List<Type> s_Filling = new List<Type>();

        /// <summary>The MonoBehaviour subclass whose simple name is name, in any loaded assembly; null if none.</summary>
        internal static Type FindScript(string name)
        {
            Type type;
            if (s_Scripts.TryGetValue(name, out type)) return type;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length == s_AssemblyCount) return null;
            s_AssemblyCount = assemblies.Length;
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch (Exception) { continue; }
                foreach (Type t in types)
                {
                    if (t == null || t.IsAbstract || t.ContainsGenericParameters || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
                    if (!s_Scripts.ContainsKey(t.Name) || s_Scripts[t.Name].Assembly == typeof(Object).Assembly) s_Scripts[t.Name] = t;
                }
            }
            return s_Scripts.TryGetValue(name, out type) ? type : null;
        }

        /// <summary>A new live placeholder object named name, with the script of scriptName if there is one.</summary>
        internal static GameObject Create(string name, string scriptName, Transform parent, bool active)
        {
            GameObject go = new GameObject(name);
            go.m_Placeholder = true;
            go.m_ActiveSelf = active;
            if (parent != null) go.transform.SetParent(parent, false);
            string held;
            Type script = FindScript(EngineHost.PrefabScripts.TryGetValue(scriptName, out held) ? held : scriptName);
            if (script != null) go.AddComponent(script);
            return go;
        }

        /// <summary>A blank placeholder child of parent (the existing child of that name if there is one).</summary>
        internal static GameObject MakeChild(GameObject parent, string name)
        {
            foreach (Transform child in parent.m_Transform.m_Children) if (child.m_GameObject.name == name) return child.m_GameObject;
            GameObject go = new GameObject(name);
            go.m_Placeholder = true;
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Fills the unset serialized GameObject/Component/AudioClip fields of a game script on a placeholder.</summary>
        internal static void Fill(Component c)
        {
            Type type = c.GetType();
            if (!(c is MonoBehaviour) || type.Assembly == typeof(Object).Assembly || s_Filling.Contains(type) || s_Filling.Count > 16) return;
            s_Filling.Add(type);
            try
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(flags))
                    {
                        if (!IsSerialized(field)) continue;
                        Type ft = field.FieldType;
                        Array declared = field.GetValue(c) as Array;
                        if (declared != null && IsObjectType(ft.GetElementType()))
                        {
                            // An array the script declares with a length gets its empty entries filled.
                            for (int i = 0; i < declared.Length; i++)
                            {
                                if (declared.GetValue(i) == null) declared.SetValue(Make(c.gameObject, field.Name + "_" + i, ft.GetElementType()), i);
                            }
                        }
                        if (field.GetValue(c) != null) continue;
                        if (ft.IsArray) FillArray(c, field, t.Name, type.Name);
                        else if (IsObjectType(ft) && !s_Filling.Contains(ft))
                        {
                            string holder;
                            GameObject parent = EngineHost.FieldParents.TryGetValue(t.Name + "." + field.Name, out holder) ? MakeChild(c.gameObject, holder) : c.gameObject;
                            field.SetValue(c, Make(parent, field.Name, ft));
                            string script;
                            if (ft == typeof(GameObject) && EngineHost.FieldScripts.TryGetValue(t.Name + "." + field.Name, out script) && FindScript(script) != null) ((GameObject)field.GetValue(c)).GetComponent(FindScript(script));
                            if (EngineHost.InactiveFields.Contains(t.Name + "." + field.Name)) MakeChild(parent, field.Name).m_ActiveSelf = false;
                        }
                        else if (ft == typeof(AudioClip)) field.SetValue(c, Resources.Load<AudioClip>(field.Name));
                    }
                }
            }
            finally { s_Filling.Remove(type); }
        }

        private static void FillArray(Component c, FieldInfo field, string declaringName, string typeName)
        {
            int length;
            if (!EngineHost.ArrayLengths.TryGetValue(typeName + "." + field.Name, out length)
                && !EngineHost.ArrayLengths.TryGetValue(declaringName + "." + field.Name, out length)) return;
            Type element = field.FieldType.GetElementType();
            Array array = Array.CreateInstance(element, length);
            if (IsObjectType(element))
            {
                for (int i = 0; i < length; i++) array.SetValue(Make(c.gameObject, field.Name + "_" + i, element), i);
            }
            field.SetValue(c, array);
        }

        /// <summary>A child named name, as the object of type (the child, its transform or a component on it).</summary>
        private static object Make(GameObject parent, string name, Type type)
        {
            GameObject child = MakeChild(parent, name);
            if (type == typeof(GameObject)) return child;
            Component found = child.GetComponent(type);
            return found != null && type.IsInstanceOfType(found) ? found : null;
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        private static bool IsObjectType(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters);
        }

        internal static void ResetCache() { s_Filling.Clear(); }
    }
}
