// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour, with coroutines
// (Coroutine, YieldInstruction, WaitForSeconds). The engine calls a script's Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy... by name (see Engine).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        // Life-cycle state kept by the Engine.
        internal bool m_awoken, m_enableCalled, m_started;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Camera camera { get { return m_gameObject.camera; } }
        public Animation animation { get { return m_gameObject.animation; } }
        public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        // Runs the routine to its first yield now; the rest runs after the Updates of later frames.
        // Coroutines stop when the object is deactivated or destroyed, not when the script is disabled.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!m_gameObject.m_active)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = this, m_routine = routine };
            Engine.StartCoroutine(co);
            return co;
        }
    }

    public class YieldInstruction { }

    // Waits the given seconds of game (scaled) time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal float m_resumeTime;
        internal Coroutine m_waitFor;
        internal int m_lastFrame;
    }
}
