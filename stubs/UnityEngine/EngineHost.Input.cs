// Stand-in for Unity's EventSystem input and the editor's hierarchy view: the host's clicks, drags, typing and the list of what is shown.
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// A tap on go: pointer down, up, then click, each delivered (as Unity's event system does) to the
        /// nearest object from go upwards that has an active handler of that kind. A tap on an object whose
        /// graphics all ignore raycasts hits nothing.
        /// </summary>
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !IsHit(go)) return;
            Vector2 position = go.transform.position;
            PointerEventData data = new PointerEventData(EventSystem.current) { position = position, pressPosition = position };
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        /// <summary>A horizontal drag by dx on go: begin, drag, end, sent to the nearest object from go upwards that handles dragging (Input.mousePosition follows the pointer).</summary>
        public static void Drag(GameObject go, float dx)
        {
            if (go == null || !go.activeInHierarchy || !IsHit(go)) return;
            GameObject target = FindHandler(go);
            if (target == null) return;
            Vector2 start = go.transform.position;
            Vector2 delta = new Vector2(dx, 0f);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, pointerPress = go };
            Input.s_MousePosition = start;
            Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            data.dragging = true;
            data.position = start + delta;
            Input.s_MousePosition = data.position;
            data.delta = delta;
            Execute<IDragHandler>(target, h => h.OnDrag(data));
            data.delta = Vector2.zero;
            Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));
            data.dragging = false;
        }

        /// <summary>Types text into go's InputField: the text is set and editing ends (onEndEdit).</summary>
        public static void Type(GameObject go, string text)
        {
            if (go == null || !go.activeInHierarchy) return;
            InputField[] fields = go.GetComponents<InputField>();
            if (fields.Length == 0 || !fields[0].enabled) return;
            InputField field = fields[0];
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }

        /// <summary>
        /// One line per active object: indentation by depth, its path (as Find takes it), then what its
        /// enabled components show, e.g. <c>  Title/Name_Text  Text="Alice"</c>.
        /// </summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            List<GameObject> roots = ActiveRoots();
            foreach (KeyValuePair<GameObject, string> root in Named(roots)) ShowObject(sb, root.Key, root.Value, 0);
            return sb.ToString();
        }

        /// <summary>The active object at a path as Show prints it ("Root/Child/Item[2]": [n] = n-th active sibling of that name); null if none.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            List<GameObject> level = ActiveRoots();
            GameObject found = null;
            foreach (string segment in path.Trim().TrimStart('/').Split('/'))
            {
                found = null;
                foreach (KeyValuePair<GameObject, string> entry in Named(level))
                {
                    if (entry.Value == segment) { found = entry.Key; break; }
                }
                if (found == null) return null;
                level = ActiveChildren(found);
            }
            return found;
        }

        private static void ShowObject(StringBuilder sb, GameObject go, string path, int depth)
        {
            sb.Append(' ', depth * 2).Append(path);
            foreach (Component component in go.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component == null || (behaviour != null && !behaviour.enabled)) continue;
                string shown = component.ShownValue;
                if (shown == null) continue;
                sb.Append("  ").Append(component.GetType().Name).Append("=\"")
                  .Append(shown.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"")).Append('"');
            }
            sb.Append('\n');
            foreach (KeyValuePair<GameObject, string> child in Named(ActiveChildren(go))) ShowObject(sb, child.Key, path + "/" + child.Value, depth + 1);
        }

        private static List<GameObject> ActiveRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject root in AllRootObjects()) if (root != null && root.activeInHierarchy) roots.Add(root);
            return roots;
        }

        private static List<GameObject> ActiveChildren(GameObject go)
        {
            List<GameObject> children = new List<GameObject>();
            Transform transform = go.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.activeInHierarchy) children.Add(child);
            }
            return children;
        }

        /// <summary>Path segment of each object: its name, with [n] added for the n-th (n >= 2) of the same name.</summary>
        private static List<KeyValuePair<GameObject, string>> Named(List<GameObject> objects)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            List<KeyValuePair<GameObject, string>> named = new List<KeyValuePair<GameObject, string>>();
            foreach (GameObject go in objects)
            {
                int count;
                seen.TryGetValue(go.name, out count);
                seen[go.name] = ++count;
                named.Add(new KeyValuePair<GameObject, string>(go, count == 1 ? go.name : go.name + "[" + count + "]"));
            }
            return named;
        }

        /// <summary>False when go holds active graphics and every one of them ignores raycasts.</summary>
        private static bool IsHit(GameObject go)
        {
            Graphic[] graphics = go.GetComponentsInChildren<Graphic>();
            if (graphics.Length == 0) return true;
            foreach (Graphic graphic in graphics) if (graphic.enabled && graphic.raycastTarget) return true;
            return false;
        }

        private static GameObject FindHandler(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (HasHandler<IDragHandler>(t.gameObject) || HasHandler<IBeginDragHandler>(t.gameObject) || HasHandler<IEndDragHandler>(t.gameObject)) return t.gameObject;
            }
            return null;
        }

        private static bool HasHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            foreach (Component component in go.GetComponents<Component>()) if (IsLiveHandler<T>(component)) return true;
            return false;
        }

        private static bool IsLiveHandler<T>(Component component) where T : class, IEventSystemHandler
        {
            if (!(component is T) || !component.gameObject.activeInHierarchy) return false;
            Behaviour behaviour = component as Behaviour;
            return behaviour == null || behaviour.enabled;
        }

        /// <summary>Calls every live T handler on go; true if there was one.</summary>
        private static bool Execute<T>(GameObject go, System.Action<T> call) where T : class, IEventSystemHandler
        {
            bool handled = false;
            foreach (Component component in go.GetComponents<Component>())
            {
                if (!IsLiveHandler<T>(component)) continue;
                call(component as T);
                handled = true;
            }
            return handled;
        }

        /// <summary>Sends to the first object from go upwards that has a live T handler; returns that object.</summary>
        private static GameObject ExecuteHierarchy<T>(GameObject go, System.Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, call)) return t.gameObject;
            }
            return null;
        }
    }
}
