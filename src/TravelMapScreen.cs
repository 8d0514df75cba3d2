/*
 * Screen that sets up the travel map: Awake starts the first music track and lists scene nodes by
 * name in m_nodesToDestroyOnShutdown, and Start turns the globe to the destination whose flight
 * holds the most passengers. Its two properties find the map's root objects on first use and cache
 * them, and the interface code reaches the globe through them after casting the current screen to
 * this type.
 */
using UnityEngine;


public class TravelMapScreen : Screen
{
	private TravelMapRoot m_travelMapRoot;
	private TravelMapBackgroundRoot m_travelMapBackgroundRoot;

    #region Monobehaviour Functions

    public override void Awake()
    {
	    base.Awake();

        // Read through the TravelMapRoot property, so a TravelMapRoot must exist with at least one
        // track.
        AudioClip backgroundClip = TravelMapRoot.m_musicTracks[0];
        AudioManager.Instance.ChangeMusicTrack(backgroundClip, true);

        // nodes to destroy
        m_nodesToDestroyOnShutdown.Add("TravelMapRoot");
        m_nodesToDestroyOnShutdown.Add("TravelMapBackgroundRoot");
        m_nodesToDestroyOnShutdown.Add("TrophyRoot");
        m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
        m_nodesToDestroyOnShutdown.Add("InterfaceManager");
        m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
        m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_travelMapRoot = null;
		m_travelMapBackgroundRoot = null;
    }

	public override void Shutdown()
	{
		base.Shutdown();
	}

    public override void Start()
    {
        base.Start();

		// get player profile
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		Global.FlightDestinationType[] flightDestinationTypeArray = Global.GetAvailableFlightDestinationTypeArray();
		Global.FlightDestinationType mostFullFlightDestination = flightDestinationTypeArray[0];
		// Starting at -1 lets a flight with zero passengers still win, and if no flight has data
		// the first available destination stays selected. The strict > keeps the earlier one on
		// ties, e.g. counts 3, 7, 7 choose the second.
		int highestNumPassengers = -1;

		// iterate through flight destinationsand check each flight
		for (int i = 0; i < flightDestinationTypeArray.Length; i++)
		{
			ProfileManager.PlayerProfile.FlightData flightData = playerProfile.GetFlightData(Game.CurrentLocation, flightDestinationTypeArray[i]);

			if (flightData != null &&
				flightData.m_numPassengers > highestNumPassengers)
			{
				mostFullFlightDestination = flightDestinationTypeArray[i];
				highestNumPassengers = flightData.m_numPassengers;
			}
		}

		TravelMapBackgroundRoot.m_travelMapGlobe.ScrollToDestination(mostFullFlightDestination, true);
	}

	
	#endregion


	#region Properties

	public TravelMapRoot TravelMapRoot
	{
		get
		{
			// A failed search leaves the field null, so the next access searches again.
			if (m_travelMapRoot == null)
			{
				m_travelMapRoot = FindObjectOfType(typeof(TravelMapRoot)) as TravelMapRoot;
			}
			
			return m_travelMapRoot;
		}
	}

	public TravelMapBackgroundRoot TravelMapBackgroundRoot
	{
		get
		{
			if (m_travelMapBackgroundRoot == null)
			{
				m_travelMapBackgroundRoot = FindObjectOfType(typeof(TravelMapBackgroundRoot)) as TravelMapBackgroundRoot;
			}
			
			return m_travelMapBackgroundRoot;
		}
	}

	#endregion
}
