using UnityEngine;

/// <summary>
/// Developer memory test screen; destroys its root node on shutdown.
/// </summary>
public class MemoryTest1Screen : BaseGameScreen
{
	// Use this for initialization
	public override void Awake()
	{
		base.Awake();

		m_nodesToDestroyOnShutdown.Add("MemoryTest1Root");
	}
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}
	
	public override void Shutdown()
	{
		base.Shutdown();
	}
}
