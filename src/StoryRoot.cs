/*
 * Holds the story scene's music choices, interface screen and skip dialog. GetMusicTrack returns
 * null when no tracks are set.
 */
using UnityEngine;

public class StoryRoot : Base
{
	public AudioClip[]			m_musicTracks;	
	
	public StoryInterfaceScreen m_storyInterfaceScreen;
	public YesNoDialog 			m_skipStoryYesNoDialog;
	
	public override void Awake()
	{
		base.Awake();
	}
	//--------------------------------------------------------------------------------------
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_musicTracks = null;
		m_storyInterfaceScreen = null;
		m_skipStoryYesNoDialog = null;
	}

	//--------------------------------------------------------------------------------------
	public AudioClip GetMusicTrack()
	{	
		if(m_musicTracks == null || m_musicTracks.Length <= 0){
			return null;
		}
		// The integer Range excludes its maximum, so 3 tracks give an index of 0, 1 or 2.
		return m_musicTracks[UnityEngine.Random.Range(0, m_musicTracks.Length)];
	}
}
