// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tags, Find from the scene roots.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf0 = true, keepOnLoad, inScene = true;
        string tag0 = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            inScene = live;
            components.Add(new Transform { gameObject = this });
            all.Add(this);
        }

        internal static List<GameObject> All() { return new List<GameObject>(all); }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which requires the tag to be
        /// defined in the tag manager.
        /// </summary>
        public string tag { get { return tag0; } set { tag0 = value; } }
        public bool CompareTag(string t) { return tag0 == t; }

        public bool activeSelf { get { return activeSelf0; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf0) return false;
                Transform p = transform.parent;
                return p == null ? inScene : p.gameObject.activeInHierarchy;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (activeSelf0 == value || destroyed) return;
            activeSelf0 = value;
            RefreshTree();
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        // Brings every behaviour below here in line with the active state (Awake, OnEnable, OnDisable, coroutines).
        internal void RefreshTree()
        {
            bool on = activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                if (!on && c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b) b.Refresh();
            }
            foreach (Transform c in transform.children.ToArray())
                if (c.gameObject.activeSelf0) c.gameObject.RefreshTree();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Transform t = transform;
            foreach (Transform c in t.children.ToArray()) c.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            if (t.parent0 != null) t.parent0.children.Remove(t);
            t.parent0 = null;
            t.destroyed = true;
            destroyed = true;
            all.Remove(this);
        }

        // Turns an object into an asset (out of the scene, like a prefab): no messages, not found, kept on loads.
        internal void MakeAsset()
        {
            transform.parent = null;
            activeSelf0 = false;
            RefreshTree();
            inScene = false;
            activeSelf0 = true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) b.Refresh();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            Component[] found = GetComponentsInChildren(type, false);
            return found.Length > 0 ? found[0] : null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list);
            return list.ToArray();
        }
        void Collect(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform c in transform.children) c.gameObject.Collect(type, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(type) : null;
                if (c != null) return c;
            }
            return null;
        }
        static T[] Cast<T>(Component[] cs) { return Array.ConvertAll(cs, c => (T)(object)c); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = transform; t != null; t = t.parent) got |= Messages.Send(t.gameObject, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object value)
        {
            bool got = Messages.Send(this, methodName, value);
            foreach (Transform c in transform.children.ToArray()) got |= c.gameObject.Broadcast(methodName, value);
            return got;
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in all.ToArray())
                if (go.inScene && !go.destroyed && go.transform.parent == null) yield return go;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                // "/a/b" starts at a root; "a/b" may start at any object named a, as in Unity.
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject r in name.StartsWith("/") ? Roots() : System.Linq.Enumerable.Concat(Roots(), all.ToArray()))
                {
                    if (r.name != first || !r.activeInHierarchy) continue;
                    Transform t = cut < 0 ? r.transform : r.transform.Find(path.Substring(cut + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in all)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException for it.
            return all.FindAll(go => go.tag0 == tag && go.activeInHierarchy).ToArray();
        }
    }
}
