/*
 * Holds the travel map's music tracks and its two interface parts for other code to reach, and
 * drops those references when destroyed.
 */
using UnityEngine;


public class TravelMapRoot : Base
{
	public AudioClip[] m_musicTracks;
	public TravelMapTopInterfaceBar m_travelMapTopInterfaceBar;
	public TravelMapInterfaceScreen m_travelMapInterfaceScreen;

    #region Monobehaviour Functions

    public override void Awake()
    {
	    base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

		m_musicTracks = null;
	    m_travelMapTopInterfaceBar = null;
	    m_travelMapInterfaceScreen = null;
    }
    #endregion
}
