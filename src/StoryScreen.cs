/*
 * Story screen. On Awake it asks StoryRoot for a random track and switches music to it if one
 * exists. It also lists the scene nodes that shutdown destroys.
 */
using UnityEngine;

public class StoryScreen : Screen
{	
	private StoryRoot	m_storyRoot;
	
	public override void Awake()
	{
		base.Awake();
		AudioClip music = null;
		
		if(music == null){
			if(StoryRoot != null){
				music = StoryRoot.GetMusicTrack();
			}
		}
		
		if(music != null){
			AudioManager.Instance.ChangeMusicTrack( music, true );
		}
		
		m_nodesToDestroyOnShutdown.Add("StoryRoot");	
		m_nodesToDestroyOnShutdown.Add("InterfaceManager");
		m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
		m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");		
	}
	
	//--------------------------------------------------------------------------------------
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_storyRoot = null;
	}
	
	//--------------------------------------------------------------------------------------
	public override void Start()
	{
		base.Start();
	}
	
	//--------------------------------------------------------------------------------------
	public override void Shutdown() 
	{
		base.Shutdown();
	}	

	//--------------------------------------------------------------------------------------
	public new void Update()
	{
	}
	
	//--------------------------------------------------------------------------------------
	public StoryRoot StoryRoot{
	   get {
	       if(m_storyRoot == null){
				// The StoryRoot is found by a scene search on first use and then cached. It stays
				// null if none exists, so the search repeats on later calls.
				m_storyRoot = FindObjectOfType(typeof(StoryRoot)) as StoryRoot;
			}
	       return m_storyRoot;
	   }
	}	
}
