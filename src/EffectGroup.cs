using UnityEngine;

/// <summary>
/// A set of particle emitters played together as one effect (hearts, cash, arrows). Each copy that
/// ParticleSystemManager.Play places emits for a moment, then destroys itself once its particles die.
/// </summary>
public class EffectGroup : Base
{
	public float m_emitDuration = 0.1f;
	/// <summary>
	/// The copy is destroyed after this many seconds even if particles remain.
	/// </summary>
	public float m_maxLifeTime = 5.0f;

	private ParticleEmitter[] m_emitters;
	private Transform m_parentOnAwake;
	private bool m_isPlaying;
	private bool m_isEmitting;
	private float m_time;

	public override void Awake()
	{
		base.Awake();

		m_parentOnAwake = transform.parent;
		m_isPlaying = false;
		m_isEmitting = false;
		m_time = 0.0f;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_emitters = null;
		m_parentOnAwake = null;
	}

	public override void Start()
	{
		base.Start();

		// Play places a fresh copy under its target after Awake; a template left lying in a level
		// keeps its parent and stays still.
		if (transform.parent == m_parentOnAwake)
		{
			return;
		}

		m_emitters = GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter emitter in m_emitters)
		{
			emitter.ClearParticles();
			emitter.emit = true;
		}
		m_isPlaying = true;
		m_isEmitting = true;
	}

	public void Update()
	{
		if (!m_isPlaying)
		{
			return;
		}

		m_time += Time.deltaTime;

		if (m_isEmitting && m_time >= m_emitDuration)
		{
			m_isEmitting = false;
			foreach (ParticleEmitter emitter in m_emitters)
			{
				emitter.emit = false;
			}
		}

		if (!m_isEmitting)
		{
			bool finished = true;
			foreach (ParticleEmitter emitter in m_emitters)
			{
				if (emitter.particleCount > 0)
				{
					finished = false;
					break;
				}
			}

			if (finished || m_time >= m_maxLifeTime)
			{
				m_isPlaying = false;
				Destroy(gameObject);
			}
		}
	}
}
