/*
 * Scene holder for the world map: music clips, the interface screen, the trophy shelf dialog and
 * eight tutorial groups, plus a random music pick.
 */
using UnityEngine;
using System;

public class WorldMapRoot : Base
{
	public AudioClip[] m_musicTracks;

	public WorldMapInterfaceScreen m_worldMapInterfaceScreen;
	public TrophyShelfDialog m_trophyShelfDialog;
	
	public InGameTutorialGroup m_stage01_ExplainBars;
	public InGameTutorialGroup m_stage02_ExplainAgencyButton;
	public InGameTutorialGroup m_stage03_MoneyEarned;
	public InGameTutorialGroup m_stage04_ExplainShoppingButton;
	public InGameTutorialGroup m_stage05_ExplainSatisfaction;
	public InGameTutorialGroup m_stage06_BackToAgency;
	public InGameTutorialGroup m_stage07_PlaneFull;
	public InGameTutorialGroup m_stage08_GoTravel;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_musicTracks = null;
		m_worldMapInterfaceScreen = null;
	}
	
	public AudioClip GetMusicTrack()
	{
		if(m_musicTracks == null || m_musicTracks.Length <= 0)
		{
			return null;
		}
		
		// Random.Range with int arguments excludes the max, so with 3 tracks the index is 0, 1 or
		// 2; a null or empty array returns null instead.
		return m_musicTracks[UnityEngine.Random.Range(0, m_musicTracks.Length)];
	}
}
