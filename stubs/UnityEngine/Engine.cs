// Stand-in for the Unity player loop, driven by the host (not a Unity API): the host registers a level
// builder, loads a level and runs frames with the input it sets. Keeps every scene object, calls the
// scripts' life-cycle methods by name, runs coroutines, destroys objects at the end of the
// frame and carries out queued level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Set by the host: builds the named level's root objects (called while a level loads).
        public static Action<string> LevelBuilder;
        public static bool QuitRequested { get; internal set; }
        // The last exception thrown by a script callback (logged and swallowed, as Unity does).
        public static Exception LastException { get; private set; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<string> s_loads = new List<string>();
        static readonly List<string> s_levelNames = new List<string>();
        static readonly List<GameObject> s_pending = new List<GameObject>();
        static int s_defer;

        // ---- host API ----
        public static GameObject[] RootObjects
        {
            get
            {
                List<GameObject> r = new List<GameObject>();
                foreach (GameObject go in SceneObjects()) if (go.transform.m_parent == null) r.Add(go);
                return r.ToArray();
            }
        }

        // Marks an object and its children (built while a level loads, so they never woke) as a prefab:
        // an asset outside the scene: no life cycle, not found, kept across level loads; its clones are
        // ordinary scene objects.
        public static GameObject MakePrefab(GameObject go)
        {
            go.m_isPrefab = true;
            return go;
        }

        public static void LoadLevel(string name) { DoLoad(name, false); }

        /// <summary>
        /// One frame here runs Start, Update, coroutines and LateUpdate, then end-of-frame
        /// destruction and queued level loads; it calls no FixedUpdate and no OnGUI, unlike Unity's
        /// player loop, which also calls both.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour b in Live())
                if (!b.m_started && IsLive(b)) { b.m_started = true; Call(b, "Start"); }
            // Every started script of an active object gets Update, since Behaviour here has no
            // enabled flag; in Unity, a disabled script gets no Update or LateUpdate.
            foreach (MonoBehaviour b in Live()) if (b.m_started && IsLive(b)) Call(b, "Update");
            RunCoroutines();
            foreach (MonoBehaviour b in Live()) if (b.m_started && IsLive(b)) Call(b, "LateUpdate");
            RunDestroys();
            while (s_loads.Count > 0)
            {
                string level = s_loads[0];
                s_loads.RemoveAt(0);
                DoLoad(level, true);
            }
            Input.EndFrame();
        }

        public static void SetFocus(bool focused) { SendToAll("OnApplicationFocus", focused); }

        public static void SetMousePosition(Vector3 screenPos) { Input.s_mousePosition = screenPos; }
        public static void SetMouseButton(int button, bool down)
        {
            Input.s_mouseHeld[button] = down;
            if (down) Input.s_mouseDown[button] = true; else Input.s_mouseUp[button] = true;
        }
        public static void PressKey(KeyCode key) { Input.s_keysDown.Add(key); }
        public static void TypeText(string text) { Input.s_inputString += text; }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray()) if (go.transform.m_parent == null) DestroyNow(go);
            s_objects.Clear(); s_coroutines.Clear(); s_destroys.Clear(); s_loads.Clear();
            s_levelNames.Clear(); s_pending.Clear(); s_defer = 0;
            QuitRequested = false; LastException = null;
            Time.ResetState(); Input.ResetState(); Screen.ResetState(); Application.ResetState(); Random.seed = 0;
            AudioListener.ResetState();
        }

        // ---- scene registry ----
        internal static void Register(GameObject go) { s_objects.Add(go); }

        // Alive objects that belong to the scene (not prefabs), in creation order.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> r = new List<GameObject>(s_objects.Count);
            foreach (GameObject go in s_objects) if (!go.m_destroyed && !IsPrefab(go)) r.Add(go);
            return r;
        }
        static bool IsPrefab(GameObject go)
        {
            for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.m_parent) if (t.m_gameObject.m_isPrefab) return true;
            return false;
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> r = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.m_active) foreach (Component c in go.m_components) if (c is MonoBehaviour b) r.Add(b);
            return r;
        }
        static bool IsLive(MonoBehaviour b) { return !b.m_destroyed && b.m_enableCalled && b.m_gameObject.m_active; }

        // ---- life cycle ----
        internal static void BeginDefer() { s_defer++; }
        internal static void EndDefer()
        {
            if (--s_defer > 0) return;
            GameObject[] pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (GameObject go in pending) Sync(go);
        }

        // Something changed on the object (activated or component added): bring its components
        // up to date (Awake once when active, OnEnable/OnDisable), unless a level or clone is being built.
        internal static void Touch(GameObject go)
        {
            if (s_defer > 0) { if (!s_pending.Contains(go)) s_pending.Add(go); return; }
            Sync(go);
        }

        static void Sync(GameObject go)
        {
            if (go.m_destroyed || IsPrefab(go)) return;
            if (!go.m_active) StopCoroutines(go);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                if (!c.m_awoken)
                {
                    if (!go.m_active) continue;
                    c.m_awoken = true;
                    Call(c, "Awake");
                    if (c.m_destroyed) continue;
                }
                bool want = go.m_active;
                if (want && !c.m_enableCalled) { c.m_enableCalled = true; Call(c, "OnEnable"); }
                else if (!want && c.m_enableCalled) { c.m_enableCalled = false; Call(c, "OnDisable"); }
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o, float time) { s_destroys.Add(new KeyValuePair<Object, float>(o, time)); }

        static void RunDestroys()
        {
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_destroys.Count; i++)
                if (s_destroys[i].Value <= Time.time) { due.Add(s_destroys[i].Key); s_destroys.RemoveAt(i--); }
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree) foreach (Component c in g.m_components.ToArray()) Teardown(c);
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components) c.m_destroyed = true;
                    s_objects.Remove(g);
                    s_pending.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                Teardown(c);
                c.m_destroyed = true;
                c.m_gameObject.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }
        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go.transform.m_children) Collect(t.gameObject, into);
        }
        static void Teardown(Component c)
        {
            if (c.m_enableCalled) { c.m_enableCalled = false; Call(c, "OnDisable"); }
            if (c.m_awoken) { c.m_awoken = false; Call(c, "OnDestroy"); }
            if (c is MonoBehaviour b) StopCoroutines(b);
        }

        // ---- level loading ----
        internal static void QueueLoad(string name) { s_loads.Add(name); }

        static void DoLoad(string name, bool additive)
        {
            if (!additive)
                foreach (GameObject go in SceneObjects())
                    if (go.transform.m_parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
            int index = s_levelNames.IndexOf(name);
            if (index < 0) { s_levelNames.Add(name); index = s_levelNames.Count - 1; }
            if (LevelBuilder == null) { Debug.LogError("Level '" + name + "' couldn't be loaded: no level builder."); return; }
            BeginDefer();
            // A level that can't be built is logged and skipped, as Unity does with an unknown level.
            try { LevelBuilder(name); }
            catch (Exception e) { Report(e); }
            finally { EndDefer(); }
            SendToAll("OnLevelWasLoaded", index);
        }

        static void SendToAll(string method, object arg)
        {
            foreach (GameObject go in SceneObjects()) if (go.m_active && !go.m_destroyed) Send(go, method, arg);
        }
        internal static void Quit()
        {
            if (QuitRequested) return;
            SendToAll("OnApplicationQuit", null);
            QuitRequested = true;
        }

        // ---- calling scripts by name ----
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived method of that name with no or one parameter, public or private, through the class chain.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; if (m.GetParameters().Length == 0) break; }
            return s_methods[key] = found;
        }

        static void Call(Component c, string name)
        {
            if (c is MonoBehaviour) { MethodInfo m = FindMethod(c.GetType(), name); if (m != null) Invoke(c, m, null); }
        }

        static bool Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (arg != null && !pt.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, pt);
                    args = new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static void Report(Exception e)
        {
            LastException = e;
            // Unity's console format: the exception, then the script frames (not the reflection that called them).
            Console.Out.WriteLine(e.GetType().Name + ": " + e.Message);
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
                if (!line.Contains("System.Reflection.") && line.Trim().Length > 0) Console.Out.WriteLine(line.TrimEnd());
        }

        // SendMessage to every script of one object; true when some script has the method.
        internal static bool Send(GameObject go, string name, object arg)
        {
            if (go.m_destroyed || !go.m_active) return false;
            bool any = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), name);
                if (m != null) { any = true; Invoke(c, m, arg); }
            }
            return any;
        }

        // ---- coroutines ----
        internal static void StartCoroutine(Coroutine co)
        {
            s_coroutines.Add(co);
            Step(co);
        }

        static void Step(Coroutine co)
        {
            co.m_lastFrame = Time.frameCount;
            co.m_waitFor = null;
            co.m_resumeTime = 0f;
            try
            {
                if (!co.m_routine.MoveNext()) { co.m_done = true; return; }
            }
            catch (Exception e) { co.m_done = true; Report(e); return; }
            object y = co.m_routine.Current;
            if (y is WaitForSeconds w) co.m_resumeTime = Time.time + w.m_seconds;
            else if (y is Coroutine c) co.m_waitFor = c;
            else if (y is IEnumerator e) co.m_waitFor = co.m_owner.StartCoroutine(e);
        }

        // Resumes each coroutine whose wait is over (one step per frame at most).
        static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_owner.m_destroyed) { co.m_done = true; continue; }
                if (co.m_lastFrame >= Time.frameCount || Time.time < co.m_resumeTime) continue;
                if (co.m_waitFor != null && !co.m_waitFor.m_done) continue;
                Resume(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // A finished coroutine lets the ones that wait for it go on in the same frame.
        static void Resume(Coroutine co)
        {
            Step(co);
            if (!co.m_done) return;
            foreach (Coroutine w in s_coroutines.ToArray())
                if (w.m_waitFor == co && !w.m_done && !w.m_owner.m_destroyed && w.m_lastFrame < Time.frameCount && Time.time >= w.m_resumeTime) Resume(w);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines) if (co.m_owner == (object)owner) co.m_done = true;
        }
        static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine co in s_coroutines) if (co.m_owner.m_gameObject == (object)go) co.m_done = true;
        }
    }
}
