/*
 * Starts, delays and winds down particle effects built from pooled templates. StartSystem takes an
 * instance from ObjectPoolManager, places it and turns all its emitters on. StopSystem turns
 * emission off and records the instance in m_stoppingSystems, and Update then returns a recorded
 * instance to its pool once none of its emitters has particles left. The delayed overloads wrap
 * these calls in coroutines, and Instance finds an existing manager in the scene or creates one on
 * a new GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemManager : Base
{
    /// <summary>
    /// Remembers a stopping system and the emitters found when it was stopped, so Update can check
    /// their particle counts.
    /// </summary>
    public class SystemInfo
    {
        public GameObject m_particleSystem;
        public ParticleEmitter[] m_emitters;

        public SystemInfo()
        {
        }

        ~SystemInfo()
        {
            m_particleSystem = null;
            m_emitters = null;
        }
    }

    private static ParticleSystemManager m_instance = null;

    /// <summary>
    /// Keyed by the pooled instance; an entry lives from StopSystem until Update returns the
    /// instance to its pool.
    /// </summary>
    public Dictionary<GameObject, SystemInfo> m_stoppingSystems;


    public static ParticleSystemManager Instance
    {
        get
        {
            // Looked up in the scene first; a new GameObject with this component is made only when
            // none is found.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(ParticleSystemManager)) as ParticleSystemManager;

                if (m_instance == null)
                {
                    // create a game object with this component
                    GameObject go = new GameObject("ParticleSystemManager");
                    m_instance = go.AddComponent<ParticleSystemManager>();
                }
            }
            return m_instance;
        }
    }

    // Called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        m_stoppingSystems = new Dictionary<GameObject, SystemInfo>();
    }

    // Called when the script object is about to be destroyed.
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_stoppingSystems = null;

        // Cleared so the next Instance access looks up or creates a fresh manager.
        m_instance = null;
    }

    // Called when the quitting the application.
    private void OnApplicationQuit()
    {
        m_instance = null;
    }

    public void Play(EffectGroup effectGroup, Vector3 position, Quaternion rotation, Transform parent)
    {
        // A plain instantiated copy placed in the parent's local space; it is neither pooled nor
        // tracked here.
        EffectGroup temp = (EffectGroup)GameObject.Instantiate(effectGroup);

        temp.transform.parent = parent;
        temp.transform.localPosition = position;
        temp.transform.localRotation = rotation;
    }

    public GameObject StartSystem(GameObject templateParticleSystem, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject particleSystem = ObjectPoolManager.Instance.CreatePooled(templateParticleSystem);
        // Unlike Play, position and rotation here are world values, set after parenting.
        particleSystem.transform.parent = parent;
        particleSystem.transform.position = position;
        particleSystem.transform.rotation = rotation;

        ParticleEmitter[] emitters = particleSystem.GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter emitter in emitters)
        {
            // Particles left from the instance's previous use are cleared before emission starts.
            emitter.particleEmitter.ClearParticles();
            emitter.particleEmitter.emit = true;
        }

        return particleSystem;
    }

    public void StartSystem(GameObject templateParticleSystem, Vector3 position, Quaternion rotation, Transform parent, float startDelay, float stopDelay, int renderQueue)
    {
        StartCoroutine(StartSystemCoroutine(templateParticleSystem, position, rotation, parent, startDelay, stopDelay, renderQueue));
    }

    private IEnumerator StartSystemCoroutine(GameObject templateParticleSystem, Vector3 position, Quaternion rotation, Transform parent, float startDelay, float stopDelay, int renderQueue)
    {
        yield return new WaitForSeconds(startDelay);

        GameObject particleSystem = StartSystem(templateParticleSystem, position, rotation, parent);

        // A renderQueue of 0 leaves the materials' queue as it is; any other value is set on every
        // particle renderer of the system.
        if (renderQueue != 0)
        {
            ParticleRenderer[] renderers = particleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();

            foreach (ParticleRenderer renderer in renderers)
            {
                renderer.material.renderQueue = renderQueue;
            }
        }

        // A stopDelay of zero or less leaves the system running; otherwise it is stopped that many
        // seconds after it started.
        if (stopDelay > 0)
        {
            StopSystem(particleSystem, stopDelay);
        }
    }

    public void StopSystem(GameObject particleSystem)
    {
        // A system that is already stopping is ignored, so repeated stop calls do not add it
        // twice; so is one destroyed with its parent before the stop.
        if (particleSystem == null || m_stoppingSystems.ContainsKey(particleSystem))
        {
            return;
        }

        SystemInfo systemInfo = new SystemInfo();
        systemInfo.m_particleSystem = particleSystem;
        systemInfo.m_emitters = particleSystem.GetComponentsInChildren<ParticleEmitter>();

        // Only emission stops here; existing particles live out their lifetimes and Update
        // recycles the system afterwards.
        foreach (ParticleEmitter emitter in systemInfo.m_emitters)
        {
            emitter.particleEmitter.emit = false;
        }

        m_stoppingSystems.Add(particleSystem, systemInfo);
    }


    public void StopSystem(GameObject particleSystem, float delay)
    {
        StartCoroutine(StopSystemCoroutine(particleSystem, delay));
    }

    private IEnumerator StopSystemCoroutine(GameObject particleSystem, float delay)
    {
        yield return new WaitForSeconds(delay);

        StopSystem(particleSystem);
    }

    // Updates the ParticleSystemManager.
    public void Update()
    {
        // Handles at most one removal per frame: each branch that removes an entry breaks out at
        // once, since the dictionary cannot be enumerated after it changes.
        foreach (KeyValuePair<GameObject, SystemInfo> kvp in m_stoppingSystems)
        {
            SystemInfo systemInfo = kvp.Value;

            // A system destroyed with its parent has no particles left and nothing to return to
            // its pool.
            if (systemInfo.m_particleSystem == null)
            {
                m_stoppingSystems.Remove(kvp.Key);
                break;
            }

            bool stopped = true;
            foreach (ParticleEmitter emitter in systemInfo.m_emitters)
            {
                // A single live particle in any emitter keeps the system waiting for a later
                // frame.
                if (emitter.particleCount > 0)
                {
                    stopped = false;
                    break;
                }
            }

            if (stopped)
            {
                // Returned through DestroyPooled, which recycles it into its pool, or destroys it
                // if it was not created through the pool.
                ObjectPoolManager.Instance.DestroyPooled(systemInfo.m_particleSystem.gameObject);
                m_stoppingSystems.Remove(kvp.Key);

                break;
            }
        }
    }
}
