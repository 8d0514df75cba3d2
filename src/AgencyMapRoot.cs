#region

using UnityEngine;

#endregion

/// <summary>
/// The "AgencyMapRoot" class is a simple data structure that is intended
/// to hold all the necessary parameters for the root node of the agency map
/// </summary>
public class AgencyMapRoot : Base
{
	#region Fields

	public AudioClip[] m_musicTracks;

	#endregion

	#region Init Methods
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_musicTracks = null;
	}
	
	#endregion

	#region Get Methods

	public AudioClip GetMusicTrack()
	{
		// check first
		if(m_musicTracks == null || m_musicTracks.Length <= 0) return null;
		
		// The int overload of Random.Range excludes the upper bound, so any track can be chosen
		// and the index stays in range.
		return m_musicTracks[Random.Range(0, m_musicTracks.Length)];
	}

	#endregion
}
