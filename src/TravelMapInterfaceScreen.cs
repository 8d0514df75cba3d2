/*
 * Drives the travel map's bottom interface: a back button, two arrow buttons, a play button and
 * two flight status panels that slide up from below. All four buttons feed one tap handler, which
 * goes back to the world map, steps the current TravelMapScreen's globe to the previous or next
 * destination, or, on play, stores the chosen destination in Game and loads the destination
 * screen. ShowFlightStatus alternates between the two panels and fills the incoming one from the
 * player's flight data for the current location. It shows the play button only when that flight is
 * full or the cheat is on.
 */
using System;
using UnityEngine;


public class TravelMapInterfaceScreen : Base
{
	public AudioClip m_playButtonAudioClip;
	public AudioClip m_arrowButtonAudioClip;

	/// <summary>
	/// Needs at least two entries: Awake reads index 0 and ShowFlightStatus toggles between indices
	/// 0 and 1.
	/// </summary>
	public FlightStatusPanel[] m_flightStatusPanels;
	public UIButton m_backButton;
	public UIButton m_playButton;
	public UIButton m_leftArrowButton;
	public UIButton m_rightArrowButton;

	/// <summary>
	/// Panel currently shown; null until the first ShowFlightStatus call, which then picks index 0.
	/// </summary>
	private FlightStatusPanel m_currentFlightStatusPanel;
	/// <summary>
	/// Hidden position, 300 units below the shown one; both come from panel 0 in Awake.
	/// </summary>
	private Vector3 m_flightStatusMoveFromPanelPosition;
	private Vector3 m_flightStatusMoveToPanelPosition;
	/// <summary>
	/// Mirrors whether the play button is shown and clickable, so show and fade-out tweens start
	/// only when this flag changes.
	/// </summary>
	private bool m_playButtonEnabled;

    #region Monobehaviour Functions

    public override void Awake()
    {
	    base.Awake();

	    // get panel position
	    m_flightStatusMoveFromPanelPosition = m_flightStatusPanels[0].m_panel.transform.localPosition + new Vector3(0f, -300f, 0f);
	    m_flightStatusMoveToPanelPosition = m_flightStatusPanels[0].m_panel.transform.localPosition;

	    // set pos
	    foreach (FlightStatusPanel flightStatusPanel in m_flightStatusPanels)
	    {
		    // Every panel starts hidden, so the first ShowFlightStatus slides one up instead of
		    // finding it already in place.
		    flightStatusPanel.m_panel.transform.localPosition = m_flightStatusMoveFromPanelPosition;
	    }

	    // set input delegates
	    m_backButton.SetInputDelegate(ButtonInputDelegate);
	    m_playButton.SetInputDelegate(ButtonInputDelegate);
		m_leftArrowButton.SetInputDelegate(ButtonInputDelegate);
		m_rightArrowButton.SetInputDelegate(ButtonInputDelegate);

		// add gameobject and push focus
		InterfaceManager.Instance.AddGameObject(gameObject);
		InterfaceManager.Instance.PushFocus(gameObject);

        // fade out play button
        m_playButton.gameObject.SetActiveRecursively(false);
        // Hidden state is inactive, grey with zero alpha, input off and flag cleared;
        // ShowFlightStatus reverses these when a flight qualifies.
        m_playButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0f);
        m_playButton.controlIsEnabled = false;
        m_playButtonEnabled = false;
    }


    public override void OnDestroy()
    {
        base.OnDestroy();

		m_playButtonAudioClip = null;
	    m_arrowButtonAudioClip = null;
	    
	    m_flightStatusPanels = null;
        m_backButton = null;
        m_playButton = null;
		m_leftArrowButton = null;
		m_rightArrowButton = null;

		m_currentFlightStatusPanel = null;
    }

    public override void Start()
    {
        base.Start();
    }

    #endregion


	#region Inputs

	/// <summary>
	/// Shared by all four buttons and told apart by pointerInfo.targetObj; only taps are handled.
	/// The play and arrow branches cast ScreenManager.Instance.CurrentScreen to TravelMapScreen, so
	/// they throw InvalidCastException if another screen is current.
	/// </summary>
	void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_backButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);

			} else if (pointerInfo.targetObj == m_playButton)
			{
				// Played on Game.Instance's transform rather than this screen's, unlike the arrow
				// clips.
				AudioManager.Instance.Play(m_playButtonAudioClip, Game.Instance.transform);

				TravelMapScreen travelMapScreen = (TravelMapScreen)ScreenManager.Instance.CurrentScreen;
				Global.FlightDestinationType flightDestinationType = travelMapScreen.TravelMapBackgroundRoot.m_travelMapGlobe.CurrentFlightDestination;

				// Maps each flight destination to a destination category, e.g. Paris, NewYork and
				// Italy all give Food. A value with no case returns at once, leaving Game
				// untouched, the globe unscaled and the screen unchanged.
				switch (flightDestinationType)
				{
                    case Global.FlightDestinationType.MayanRiviera:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Beach;
						break;

					case Global.FlightDestinationType.NiagaraFalls:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.SightSeeing;
						break;
						
					case Global.FlightDestinationType.Paris:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Food;
						break;

					case Global.FlightDestinationType.Galapagos:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Dance;
						break;

					case Global.FlightDestinationType.NewYork:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Food;
						break;

					case Global.FlightDestinationType.Hawaii:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Beach;
						break;

					case Global.FlightDestinationType.GrandCanyon:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.SightSeeing;
						break;
						
					case Global.FlightDestinationType.Carribbean:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Dance;
						break;

					case Global.FlightDestinationType.Italy:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Food;
						break;

					case Global.FlightDestinationType.Brazil:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Beach;
						break;

					case Global.FlightDestinationType.Venice:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.Dance;
						break;
					
					case Global.FlightDestinationType.RockyMountains:
						Game.CurrentFlightDestination = flightDestinationType;
						Game.CurrentDestination = Global.DestinationType.SightSeeing;
						break;

					default:
						return;
				}

                // Zooms the globe to 1.75 times its size over 1.5 seconds; ignoretimescale keeps
                // the tween running even when the time scale is zero.
                iTween.ScaleTo(travelMapScreen.TravelMapBackgroundRoot.m_travelMapGlobe.gameObject, iTween.Hash("x", 1.75f, "y", 1.75f,"z", 1.75f, "time", 1.5f, "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true));

                // fade out buttons
                iTween.ColorTo(m_playButton.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0f, "time", 0.25f, "ignoretimescale", true));
                // Input is switched off at once rather than after the 0.25 second fade, and the
                // flag is cleared to match.
                m_playButton.controlIsEnabled = false;
                m_playButtonEnabled = false;
				iTween.ColorTo(m_leftArrowButton.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0f, "time", 0.25f, "ignoretimescale", true));
				iTween.ColorTo(m_rightArrowButton.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0f, "time", 0.25f, "ignoretimescale", true));

                // Requested last, after Game holds the new destination and the zoom and fade
                // tweens have started.
                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Destination);

			} else if (pointerInfo.targetObj == m_leftArrowButton)
			{
				AudioManager.Instance.Play(m_arrowButtonAudioClip, transform);

				TravelMapScreen travelMapScreen = (TravelMapScreen)ScreenManager.Instance.CurrentScreen;
				travelMapScreen.TravelMapBackgroundRoot.m_travelMapGlobe.ScrollToPreviousDestination(false);
				
			} else if (pointerInfo.targetObj == m_rightArrowButton)
			{
				AudioManager.Instance.Play(m_arrowButtonAudioClip, transform);

				TravelMapScreen travelMapScreen = (TravelMapScreen)ScreenManager.Instance.CurrentScreen;
				travelMapScreen.TravelMapBackgroundRoot.m_travelMapGlobe.ScrollToNextDestination(false);
			}
		}
	}

	/// <summary>
	/// Slides the shown panel down and a fresh one up for flightDestinationType. The first call
	/// picks index 0, the next index 1, then 0 again.
	/// </summary>
	public void ShowFlightStatus(Global.FlightDestinationType flightDestinationType, bool snap)
	{
		// retract panel
		if (m_currentFlightStatusPanel != null)
		{
			// Retracts in 0.25 seconds while the incoming panel rises in 0.5 seconds with a spring
			// ease, so both move at once.
			iTween.MoveTo(m_currentFlightStatusPanel.m_panel.gameObject, iTween.Hash("x", m_flightStatusMoveFromPanelPosition.x, "y", m_flightStatusMoveFromPanelPosition.y, "z", m_flightStatusMoveFromPanelPosition.z, "time", 0.25f, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
		}

		// swap panel
		if (m_currentFlightStatusPanel == m_flightStatusPanels[0])
		{
			m_currentFlightStatusPanel = m_flightStatusPanels[1];
		} else {
			m_currentFlightStatusPanel = m_flightStatusPanels[0];
		}

		// Null only if the chosen array slot itself is null.
		if (m_currentFlightStatusPanel != null)
		{
			ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
			ProfileManager.PlayerProfile.FlightData flightData = playerProfile.GetFlightData(Game.CurrentLocation, flightDestinationType);

			// Missing flight data for this location and destination is shown as zero full seats.
			if (flightData != null)
			{
				m_currentFlightStatusPanel.m_flightSeatingPlan.CurrentNumFullSeats = flightData.m_numPassengers;

			} else {
				m_currentFlightStatusPanel.m_flightSeatingPlan.CurrentNumFullSeats = 0;
			}

			m_currentFlightStatusPanel.m_flightSeatingPlan.SetFlightDestination(flightDestinationType);
			m_currentFlightStatusPanel.m_flightSeatingPlan.Show(true);

			// set random rotation
			float rotationValue = UnityEngine.Random.Range(2f, 5f);
			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				rotationValue *= -1f;
			}
			m_currentFlightStatusPanel.m_panel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, rotationValue));
			
			// show panel
			iTween.MoveTo(m_currentFlightStatusPanel.m_panel.gameObject, iTween.Hash("x", m_flightStatusMoveToPanelPosition.x, "y", m_flightStatusMoveToPanelPosition.y, "z", m_flightStatusMoveToPanelPosition.z, "time", 0.5f, "easetype", iTween.EaseType.spring, "islocal", true));

            // check for cheat
            if (Global.CheatEnabled())
            {
                // show play button
                if (m_playButtonEnabled == false)
                {
                    // With the cheat on, the play button appears for any destination, full or not.
                    m_playButton.gameObject.SetActiveRecursively(true);
                    iTween.ColorTo(m_playButton.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1f, "time", 0.25f));
                    m_playButton.controlIsEnabled = true;
                    m_playButtonEnabled = true;
                }

            } else {
                // get flight data
                if (flightData != null &&
                   flightData.m_numPassengers >= Global.GetMaxPlaneSeats())
                {
                    // show play button
                    if (m_playButtonEnabled == false)
                    {
                        // Shown only when the flight holds at least Global.GetMaxPlaneSeats()
                        // passengers, e.g. 12 of 12; null flight data never qualifies.
                        m_playButton.gameObject.SetActiveRecursively(true);
                        iTween.ColorTo(m_playButton.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1f, "time", 0.25f));
                        m_playButton.controlIsEnabled = true;
                        m_playButtonEnabled = true;
                    }

                }
                else {

                    // fade out play button
                    if (m_playButtonEnabled == true)
                    {
                        // This fade-out leaves the object active, unlike Awake, which also
                        // deactivates it; the show branches reactivate it either way.
                        iTween.ColorTo(m_playButton.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0f, "time", 0.25f));
                        m_playButton.controlIsEnabled = false;
                        m_playButtonEnabled = false;
                    }
                }
            }
		}
	}

	#endregion


	#region Subclasses

	/// <summary>
	/// Pairs a slidable panel with the seating plan ShowFlightStatus fills; Serializable lets
	/// arrays of it be set up in the Unity inspector.
	/// </summary>
	[Serializable]
	public class FlightStatusPanel
	{
		public GameObject m_panel;
		public FlightSeatingPlan m_flightSeatingPlan;

		~FlightStatusPanel()
		{
			m_panel = null;
		}
	}

	#endregion
}
