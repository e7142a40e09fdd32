// Stand-in for UnityEngine.GameObject: components, activity (with the Awake/OnEnable/OnDisable it triggers), tags,
// lookups by name and tag, SendMessage. There are no scenes: every live object is in one world held by Host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        // A prefab root (an asset, e.g. made by Resources): neither live nor found; Instantiate makes live copies.
        internal bool isPrefab;
        internal bool prefab
        {
            get => isPrefab;
            set
            {
                if (isPrefab == value) return;
                bool was = activeInHierarchy;
                isPrefab = value;
                if (activeInHierarchy != was) Propagate(!was);
            }
        }
        internal bool dontDestroyOnLoad;
        // The scene that was active when it was made (for a root object).
        internal int sceneHandle = SceneManagement.SceneManager.active.handle;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag being set is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, whereas Unity only accepts layers in the range 0 to 31 and
        /// reports an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; ; t = t.parent)
                {
                    if (!t.gameObject.active) return false;
                    if (t.parent == null) return !t.gameObject.isPrefab;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) Propagate(!was);
        }

        // Runs Awake/OnEnable (or OnDisable) over this object and its children whose activity just changed.
        internal void Propagate(bool nowActive)
        {
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || c.gameObject != this) continue;
                if (nowActive)
                {
                    if (!activeInHierarchy) return;
                    mb.Activate();
                }
                else mb.Deactivate();
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.active && child.parent == transform) child.gameObject.Propagate(nowActive);
        }

        /// <summary>
        /// A tag that is not defined simply compares unequal in this stub, while Unity reports an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? SetTransform(new RectTransform());
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Serializer.ApplyDefaults(c, 0);
            if (c is MonoBehaviour mb)
            {
                Host.behaviours.Add(mb);
                if (activeInHierarchy) mb.Activate();
            }
            return c;
        }

        // Swaps the Transform for a RectTransform (Unity does this when a UI component is added).
        internal Transform SetTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (var child in t.children) child.parentField = t;
            components[components.IndexOf(old)] = t;
            transform = t;
            old.destroyed = true;
            return t;
        }

        // Copies this object and its children with their components (fields are copied later by Object.Instantiate).
        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parentClone)
        {
            var go = new GameObject(name) { tag = tag, layer = layer, active = active };
            if (transform is RectTransform srt)
            {
                var rt = (RectTransform)go.SetTransform(new RectTransform());
                rt.anchorMinField = srt.anchorMinField;
                rt.anchorMaxField = srt.anchorMaxField;
                rt.pivotField = srt.pivotField;
                rt.sizeDelta = srt.sizeDelta;
            }
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;
            if (parentClone != null)
            {
                go.transform.parentField = parentClone;
                parentClone.children.Add(go.transform);
            }
            map[this] = go;
            map[transform] = go.transform;
            foreach (var c in components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                if (copy is MonoBehaviour mb) Host.behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in transform.children)
                child.gameObject.CloneTree(map, go.transform);
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Propagate(false);
            DestroyTree();
            Transform p = transform.parentField;
            if (p != null)
            {
                p.children.Remove(transform);
                transform.parentField = null;
            }
        }

        void DestroyTree()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) mb.OnDestroyed();
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            Collect(results, includeInactive, false);
        }
        void Collect<T>(List<T> into, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t)
                {
                    into.Add(t);
                    if (firstOnly) return;
                }
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(into, includeInactive, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c && c != null) return c;
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // Calls the named method (any access) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Host.Log("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Host.Log("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        bool Broadcast(string methodName, object value)
        {
            bool found = Deliver(methodName, value);
            foreach (var child in transform.children.ToArray())
                found |= child.gameObject.Broadcast(methodName, value);
            return found;
        }

        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = Messages.FindForValue(mb.GetType(), methodName, value);
                if (m == null) continue;
                found = true;
                Host.Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in Host.objects)
                    if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var go in Host.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Host.objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
    }
}
