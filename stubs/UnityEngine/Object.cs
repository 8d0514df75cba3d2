// Stand-in for UnityEngine.Object: base of every engine object. A destroyed object compares equal to
// null (==, != and the bool conversion), as in Unity. Destroy, Instantiate (whole-hierarchy clone with
// references inside the hierarchy remapped), DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o == null ? m_destroyed : ReferenceEquals(this, o); }
        public override int GetHashCode() { return m_id; }

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        // Takes effect at the end of the frame, or `t` seconds of game time later.
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, Time.time + Math.Max(0f, t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            // This stub marks any GameObject, child objects included. Unity applies
            // DontDestroyOnLoad only to root objects and warns for the rest.
            if (!ReferenceEquals(go, null)) go.m_dontDestroyOnLoad = true;
        }

        // ---- finding ----
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Components (or GameObjects) of active scene objects; the array's runtime type is type[].
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.m_active) continue;
                // For typeof(Object), this stub returns only the active GameObjects, whereas Unity
                // returns their components as well.
                if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        // ---- instantiation ----
        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(srcGo, null)) return ClonePlain(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = new List<GameObject>();
            Engine.BeginDefer();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, null, map, sources);
                root.name = srcGo.name + "(Clone)";
                foreach (GameObject s in sources)
                    for (int i = 0; i < s.m_components.Count; i++)
                    {
                        Component from = s.m_components[i];
                        if (from.m_destroyed || from is Transform) continue;
                        Serializer.CopyFields(from, (Component)map[from], map);
                    }
                if (place) { root.transform.position = position; root.transform.rotation = rotation; }
                else { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
            }
            finally { Engine.EndDefer(); }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> sources)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer; go.m_active = src.m_active;
            map[src] = go; map[src.transform] = go.transform;
            sources.Add(src);
            Transform t = go.transform, st = src.transform;
            if (parent != null) t.SetParentRaw(parent);
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            foreach (Component c in src.m_components)
            {
                if (c.m_destroyed || c is Transform) continue;
                map[c] = go.AddComponentRaw(c.GetType());
            }
            Engine.Touch(go);
            foreach (Transform child in st.m_children.ToArray()) CloneTree(child.gameObject, t, map, sources);
            return go;
        }

        // Assets and other plain objects: a copy constructor T(T) when there is one, else a field copy.
        static Object ClonePlain(Object original)
        {
            Type t = original.GetType();
            ConstructorInfo copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { t }, null);
            // Unity clones an asset through its serialized data. This stub instead calls a copy
            // constructor or takes a MemberwiseClone. After a MemberwiseClone, only array and
            // List<T> fields get their own copy, and other references stay shared with the
            // original.
            Object o = copy != null ? (Object)copy.Invoke(new object[] { original }) : (Object)original.MemberwiseClone();
            if (copy == null) Serializer.CopyCollections(o);
            o.m_id = ++s_nextId; o.m_destroyed = false;
            o.name = original.name + "(Clone)";
            return o;
        }
    }

    // Copies serialized state between a component and its clone. Engine components: every field.
    // Game scripts: public and [SerializeField] fields of serializable types ([NonSerialized] skipped).
    // Objects inside the cloned hierarchy are remapped; arrays, List<T> and [Serializable] classes are copied.
    static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] r;
            if (s_fields.TryGetValue(t, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            {
                bool engine = k.Assembly == s_engine;
                foreach (FieldInfo f in k.GetFields(Declared))
                {
                    if (f.IsLiteral || f.IsNotSerialized) continue;
                    if (engine) { list.Add(f); continue; }
                    if (f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (Serializable(f.FieldType)) list.Add(f);
                }
            }
            return s_fields[t] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == s_engine || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
        }

        public static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
            // Engine helper classes (AnimationCurve, AnimationState...): a shallow copy of their own.
            if (t.Assembly == s_engine) return t.IsValueType ? v : s_memberwise.Invoke(v, null);
            if (!t.IsSerializable || t.Assembly == typeof(object).Assembly) return v;
            // A [Serializable] class or struct of the game: copied by value, as Unity serializes it.
            object c = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType)
            {
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) c = ctor.Invoke(null);
            }
            foreach (FieldInfo f in Fields(t)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
            return c;
        }

        // After a MemberwiseClone: arrays and lists get their own copy.
        public static void CopyCollections(object o)
        {
            for (Type k = o.GetType(); k != null && k != typeof(Object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(Declared))
                {
                    object v = f.GetValue(o);
                    if (v is Array a) f.SetValue(o, a.Clone());
                    else if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(o, Activator.CreateInstance(v.GetType(), v));
                }
        }
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's ScriptableObject: a data asset that lives outside the scene.
    public class ScriptableObject : Object { }
}
