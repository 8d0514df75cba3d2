/*
 * Base screen behaviour: holds names of scene objects to destroy on Shutdown and lazily looks up
 * the scene's GameMode. The name list exists from Awake, and Shutdown finds each name and destroys
 * the object it finds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Screen : Base
{
	/// <summary>
	/// Filled by derived screens after Awake creates the list.
	/// </summary>
	protected List<string>	m_nodesToDestroyOnShutdown;
    protected GameMode      m_gameMode;

    public override void Awake()
    {
        base.Awake();

        m_nodesToDestroyOnShutdown              = new List<string>();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_nodesToDestroyOnShutdown              = null;
        m_gameMode                              = null;
    }

	public override void Start () 
	{
		base.Start ();
	}

	public virtual void Shutdown ()
	{
		// Destroy all objects.
		foreach (string destroyableObject in m_nodesToDestroyOnShutdown)
		{
			// GameObject.Find looks only at active objects and returns one match per name, so an
			// inactive or duplicate object survives.
			GameObject objectToDestroy = GameObject.Find(destroyableObject);
			if (objectToDestroy != null)
			{
				Destroy(objectToDestroy);
			}
		}
	}

    public GameMode GameMode
    {
        get
        {
            // The lookup result is cached; while none is found the scene search repeats on every
            // get.
            if (m_gameMode == null)
            {
                m_gameMode          = FindObjectOfType(typeof(GameMode)) as GameMode;
            }
            return m_gameMode;
        }
    }
}
