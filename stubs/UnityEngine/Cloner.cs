// Stand-in for the Unity engine's Object.Instantiate: placeholder prefab instances and tree clones with remapped references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate: a placeholder prefab (from Resources.Load) gives a new live placeholder; any other
    /// object's tree is cloned with its components' serialized values, references into the tree
    /// pointing at the clones.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                // A shallow copy of every field, serialized or not, unlike Unity, which copies
                // only the serialized data into the new object.
                Object copy = (Object)CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = source.m_IsAsset && source.m_Placeholder
                ? FromPrefab(source, parent)
                : CloneTree(source, parent, worldPositionStays);
            if (original is GameObject) return clone;
            // This is the first component of that type in the clone. Unity returns the clone of
            // the very component passed, even when the object holds several of one type.
            return clone.Find(original.GetType());
        }

        private static object CloneAsset(Object original)
        {
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return memberwise.Invoke(original, null);
        }

        /// <summary>A live placeholder named after the prefab, holding the prefab's script and the components added to the prefab.</summary>
        private static GameObject FromPrefab(GameObject prefab, Transform parent)
        {
            // The prefab's script values are not copied and worldPositionStays is ignored here,
            // unlike Unity, which clones the prefab's values. Only one component per type is
            // added.
            GameObject go = Placeholder.Create(prefab.name + "(Clone)", prefab.name, parent, prefab.m_ActiveSelf);
            foreach (Component c in prefab.m_Components)
            {
                if (!(c is Transform) && go.Find(c.GetType()) == null) go.AddComponent(c.GetType());
            }
            return go;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Build(source, map);
            root.name = source.name + "(Clone)";
            if (worldPositionStays)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            BringToLife(root);
            if (parent == null) SceneManager.AddRoot(root);
            else if (!worldPositionStays)
            {
                root.m_Transform.m_Parent = parent;
                parent.m_Children.Add(root.m_Transform);
            }
            else root.transform.SetParent(parent, true);
            FillTree(root);
            if (root.activeInHierarchy) ActivateNew(root);
            return root;
        }

        /// <summary>The clone of go's tree, still inert (asset) so that no lifecycle runs while it is built.</summary>
        private static GameObject Build(GameObject go, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(go.name, true);
            copy.m_ActiveSelf = go.m_ActiveSelf;
            copy.m_Placeholder = go.m_Placeholder;
            map[go] = copy;
            RectTransform from = go.m_Transform, to = copy.m_Transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            foreach (Component c in go.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component cc = copy.AddComponent(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                map[c] = cc;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childCopy = Build(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = to;
                to.m_Children.Add(childCopy.m_Transform);
            }
            return copy;
        }

        private static void BringToLife(GameObject go)
        {
            go.m_IsAsset = false;
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour) MonoBehaviour.Register((MonoBehaviour)c);
            }
            foreach (Transform child in go.m_Transform.m_Children) BringToLife(child.m_GameObject);
        }

        private static void FillTree(GameObject go)
        {
            if (go.m_Placeholder) foreach (Component c in go.m_Components.ToArray()) Placeholder.Fill(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) FillTree(child.m_GameObject);
        }

        /// <summary>Awake/OnEnable over the new tree, parents first.</summary>
        private static void ActivateNew(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.activeInHierarchy) Lifecycle.Activate(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.activeInHierarchy && child.m_GameObject.m_ActiveSelf) ActivateNew(child.m_GameObject);
            }
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in FieldsOf(from.GetType()))
            {
                object value;
                if (TryCopy(field.GetValue(from), field.FieldType, map, out value)) field.SetValue(to, value);
            }
        }

        /// <summary>
        /// Fields a clone takes over: of a game script its serialized ones, of an engine stand-in all
        /// (its private fields are its state); engine base classes keep their own.
        /// </summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsInitOnly || (!engine && !Placeholder.IsSerialized(field))) continue;
                    list.Add(field);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        /// <summary>Values, strings and engine objects (remapped into the clone) are copied; arrays and lists of them too.</summary>
        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null) return !type.IsValueType;
            if (value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped)) copy = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && !type.IsGenericType)) return true;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array array = (Array)value;
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (!TryCopy(array.GetValue(i), type.GetElementType(), map, out item)) return false;
                    result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object itemCopy;
                    if (!TryCopy(item, element, map, out itemCopy)) return false;
                    result.Add(itemCopy);
                }
                copy = result;
                return true;
            }
            // A field of a plain [Serializable] class keeps the clone's own value, where Unity
            // deep-copies it.
            return false;
        }
    }
}
