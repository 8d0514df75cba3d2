#region

using UnityEngine;

#endregion

/// <summary>
/// The "AgencyMapScreen" class is a management class that manages the agencymap screen.
/// </summary>
public class AgencyMapScreen : Screen
{
	#region Fields
	
	private AgencyMapRoot m_agencyMapRoot;

	#endregion

	#region Init Methods
	
	public override void Awake()
	{	
		// Random Music
		base.Awake();
		
		AudioClip audioClip = null;
		
		// audioClip is always null here, so only the AgencyMapRoot check has any effect.
		if(audioClip == null && AgencyMapRoot != null)
		{
			audioClip = AgencyMapRoot.GetMusicTrack();
		}
		
		if(audioClip != null)
		{
			AudioManager.Instance.ChangeMusicTrack(audioClip, true);
		}		
		
		// Create node list
		m_nodesToDestroyOnShutdown.Add("AgencyMapRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
		m_nodesToDestroyOnShutdown.Add("InterfaceManager");
		m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
		m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_agencyMapRoot = null;
	}
	
	public override void Shutdown()
	{
		// Do the base first
		base.Shutdown();
	}
	
	public override void Start()
	{
		base.Start();

		// Find the game mode
		GameMode gameMode = FindObjectOfType(typeof(GameMode)) as GameMode;

		if(gameMode != null)
		{
			// Change the game state to the appropriate state. The state deals
			// with all the game screens anyway, so no need to worry it will know
			// what to do...
			gameMode.GameStateController.ChangeState("Intro", null, null);
		}
	}
	
	#endregion

	#region Nodes

	public AgencyMapRoot AgencyMapRoot
	{
		get
		{
			// The lookup is cached after the first find, but it searches again while the root has
			// not been found.
			if(m_agencyMapRoot == null) m_agencyMapRoot = FindObjectOfType(typeof(AgencyMapRoot)) as AgencyMapRoot;
			return m_agencyMapRoot;
		}
	}

	#endregion
}
