/*
 * World map game screen. On Awake it starts a random music track from the WorldMapRoot if one is
 * found and lists the scene roots to destroy at shutdown; on Start it moves any GameMode found to
 * its Intro state.
 */
using UnityEngine;

public class WorldMapScreen : BaseGameScreen
{
	private WorldMapRoot m_worldMapRoot = null;
	
	// Ranking up
	public bool m_justRankedUp = false;
	 
	public override void Awake()
	{
		base.Awake();
     	
		m_justRankedUp = false;
      	
		AudioClip currentMusicTrack = null;
		if(currentMusicTrack == null && this.WorldMapRoot != null)
		{
			currentMusicTrack = this.WorldMapRoot.GetMusicTrack();
		}
		if(currentMusicTrack != null)
		{
			AudioManager.Instance.ChangeMusicTrack(currentMusicTrack, true);
		}
		
		m_nodesToDestroyOnShutdown.Add("WorldMapRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
		m_nodesToDestroyOnShutdown.Add("InterfaceManager");
		m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
		m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_worldMapRoot = null;
	}
	
	public override void Shutdown()
	{
		base.Shutdown();
	}

	public override void Start()
	{
		base.Start();
		
		GameMode gameMode = FindObjectOfType(typeof(GameMode)) as GameMode;
		if (gameMode != null)
		{
			gameMode.GameStateController.ChangeState("Intro");
		}
	}
	
	public WorldMapRoot WorldMapRoot
	{
		get
		{
			// Lazily found and cached; if no WorldMapRoot exists the result is null and the search
			// repeats on the next access.
			if(m_worldMapRoot == null)
			{
				m_worldMapRoot = FindObjectOfType(typeof(WorldMapRoot)) as WorldMapRoot;
			}
			
			return m_worldMapRoot;
		}
	}
}
