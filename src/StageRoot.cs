/*
 * Holds a stage's music tracks. GetMusicTrack returns one at random, with any index from 0 to
 * Length-1 possible, or null when there are none.
 */
using System;
using UnityEngine;

public class StageRoot : Base
{	
	public AudioClip[] m_musicTracks;
	#region Base Overriden Functions
	
	override public void OnDestroy()
	{
		base.OnDestroy();

		m_musicTracks = null;
	}
	#endregion
	
	public AudioClip GetMusicTrack()
	{
		if (m_musicTracks == null || m_musicTracks.Length <= 0)
		{
			return null;
		}
		
		return m_musicTracks[UnityEngine.Random.Range(0, m_musicTracks.Length)];
	}
}
