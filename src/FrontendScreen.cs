/*
 * Frontend screen that finds the FrontendRoot, starts the menu music, and on Start opens either
 * the profile select dialog or the title screen depending on whether a profile is current.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// @ingroup UI
/// This screen is the screen for the frontend dialogs.
//-----------------------------------------------------------------------------
public class FrontendScreen : Screen
{
	FrontendRoot	m_frontendRoot 								= null;

	public FrontendRoot FrontendRoot
	{
		get
		{
			// Looked up in the scene on first use and cached; if none is found, the lookup repeats
			// on the next access.
			if (m_frontendRoot == null)
			{
				m_frontendRoot = FindObjectOfType(typeof(FrontendRoot)) as FrontendRoot;
			}
			
			return m_frontendRoot;
		}		
	}

	public override void Awake()
	{
		base.Awake();
		
		AudioClip music = FrontendRoot.m_musicTracks[0];
		AudioManager.Instance.ChangeMusicTrack(music, true);
		
		// Names of scene objects to be destroyed when this screen shuts down.
		m_nodesToDestroyOnShutdown.Add("FrontendRoot");
		m_nodesToDestroyOnShutdown.Add("FrontendBackgroundRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
		m_nodesToDestroyOnShutdown.Add("InterfaceManager");
		m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
		m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_frontendRoot = null;
	}
	
	public override void Start()
	{
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		// With no current profile the player must pick or create one first; otherwise the title
		// screen is refreshed for the existing profile.
		if (profile == null)
		{		
			((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileSelectDialog.ShowWindow(true);
		}
		else
		{
			((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_titleScreen.PlayerProfileChanged();
		}
	}
	
	public override void Shutdown()
	{
		base.Shutdown();
	}
}
