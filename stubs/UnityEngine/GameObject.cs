// Stand-in for the Unity engine's GameObject: a named, tagged object holding components (always a
// Transform first). `active` is the object's own flag, as in Unity 3.x (a parent's flag doesn't hide its
// children; SetActiveRecursively sets a whole branch). Find/FindWithTag see active scene objects only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_isPrefab;
        Transform m_transform;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when a tag not defined in the
        /// project's tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = (Transform)AddComponentRaw(typeof(Transform));
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        public bool active
        {
            get { return m_active; }
            set
            {
                if (m_active == value) return;
                m_active = value;
                Engine.Touch(this);
            }
        }

        // The whole branch changes first, then its scripts hear of it (parents first).
        public void SetActiveRecursively(bool state)
        {
            List<GameObject> changed = new List<GameObject>();
            SetBranch(state, changed);
            foreach (GameObject go in changed) Engine.Touch(go);
        }
        void SetBranch(bool state, List<GameObject> changed)
        {
            if (m_active != state) { m_active = state; changed.Add(this); }
            foreach (Transform child in m_transform.m_children) child.gameObject.SetBranch(state, changed);
        }

        // ---- components ----
        internal Component AddComponentRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        // [RequireComponent] types are added first when missing; Awake/OnEnable run now on an active object.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (ReferenceEquals(GetComponent(rc.m_Type0), null)) AddComponent(rc.m_Type0);
            Component c = AddComponentRaw(type);
            Engine.Touch(this);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return (T[])Collect(typeof(T), false); }

        // Self first, then children depth first; only active objects.
        public Component GetComponentInChildren(Type type)
        {
            Array all = Collect(type, true);
            return all.Length > 0 ? (Component)all.GetValue(0) : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public T[] GetComponentsInChildren<T>() { return (T[])Collect(typeof(T), true); }

        // The array's runtime type is type[] so that callers can cast it.
        Array Collect(Type type, bool children)
        {
            List<Component> found = new List<Component>();
            CollectInto(type, children, found);
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return arr;
        }
        void CollectInto(Type type, bool children, List<Component> found)
        {
            if (children && !m_active) return;
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
            if (children)
                foreach (Transform t in m_transform.m_children) t.gameObject.CollectInto(type, true, found);
        }

        // Shortcuts of Unity 3.x.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }


        // ---- finding ----
        // A plain name, or a path "a/b/c" (from a root when it starts with '/').
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in Engine.SceneObjects()) if (go.m_active && go.name == name) return go;
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = path.Substring(0, slash), rest = path.Substring(slash + 1);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != first || (fromRoot && go.transform.parent != null)) continue;
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.m_active) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject go in Engine.SceneObjects()) if (go.m_active && go.tag == tag) return go;
            return null;
        }
    }
}
