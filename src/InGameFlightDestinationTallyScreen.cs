/*
 * Shows how many passengers each flight destination gained during play. Game code adds pending
 * counts per destination, and ShowWindow saves them to the player profile, builds one seating plan
 * card per destination that gained any, and clears the pending counts. Update then runs a timed
 * state machine: it deals each card in turn, fills its seats one at a time from the old count to
 * the new one, and moves on. At the end it unlocks trophies and shows the continue button, which
 * closes the window and goes to the world map. GetNumPassengersOnFlightDestination adds saved and
 * still-pending passengers for the current location.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class InGameFlightDestinationTallyScreen : Window
{
    public GameObject m_seatingPlanPrefab;

    public UIButton m_continueButton;

    public AudioClip m_ticketAudioClip;

    /// <summary>
    /// For each card the states run ShowTicket, ShowingPlane, TallySeats, MovePlaneToDestination,
    /// then back to ShowTicket for the next card. Finished has no case in Update, so once it is
    /// reached nothing more happens.
    /// </summary>
    private enum SeatingPlanTallyState
    {
        ShowTicket = 0,
        ShowingPlane,
        TallySeats,
        MovePlaneToDestination,
        Finished,
    }

    /// <summary>
    /// Pending passenger counts, indexed by the integer value of FlightDestinationType; with 12
    /// slots, destination values must lie from 0 to 11.
    /// </summary>
    private int[] m_flightDestinationPassengers;

    /// <summary>
    /// Both the index of the card being tallied and the number of cards finished; when it reaches
    /// the list size, the tally ends.
    /// </summary>
    private int m_numSeatingPlansTallied;

    private FlightSeatingPlan m_currentSeatingPlan;
    private List<FlightSeatingPlan> m_seatingPlans;

    private SeatingPlanTallyState m_seatingPlanTallyState;
    /// <summary>
    /// Counts down by frame time on every Update, whatever the state; each state sets it when it
    /// begins a wait.
    /// </summary>
    private float m_tallyTimer;

    private Vector3 m_defaultLocalPosition;

    /// <summary>
    /// See MonoBehaviour.Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_seatingPlans = new List<FlightSeatingPlan>();

        m_flightDestinationPassengers = new int[12];
        for (int i = 0; i < m_flightDestinationPassengers.Length; i++)
        {
            m_flightDestinationPassengers[i] = 0;
        }

        m_continueButton.SetInputDelegate(ButtonInputDelegate);

        // The rest position captured here is where ShowWindow slides the window back to.
        m_defaultLocalPosition = this.transform.localPosition;
    }

    /// <summary>
    /// See MonoBehaviour.OnDestroy() 
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_seatingPlanPrefab = null;

        m_continueButton = null;

        m_ticketAudioClip = null;

        m_flightDestinationPassengers = null;

        m_seatingPlans = null;
    }

    /// <summary>
    /// Delegate method that's invoked when one of this screen's widgets has input
    /// </summary>
    /// <param name="pointerInfo"></param>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_continueButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();

                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
            }
        }
    }

    /// <summary>
    /// Shows the window
    /// </summary>
    /// <param name="modal"></param>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;

        m_seatingPlans.Clear();
        m_numSeatingPlansTallied = 0;

        for (int i = 0; i < m_flightDestinationPassengers.Length; ++i)
        {
            // Destinations with no pending passengers get no card.
            if (m_flightDestinationPassengers[i] <= 0)
            {
                continue;
            }

            GameObject seatingPlanObj = (GameObject)GameObject.Instantiate(m_seatingPlanPrefab);
            FlightSeatingPlan seatingPlan = seatingPlanObj.GetComponent<FlightSeatingPlan>();

            seatingPlan.gameObject.transform.parent = this.transform;
            seatingPlan.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            seatingPlan.SetFlightDestination((Global.FlightDestinationType)i);
            seatingPlan.CurrentNumFullSeats = 0;
            seatingPlan.NewNumFullSeats = 0;

            // The stored count for the current location becomes the card's starting seat count (0
            // if none), and stored plus pending becomes its target; with 4 stored and 3 pending,
            // the card fills from 4 to 7.
            ProfileManager.PlayerProfile.FlightData flightData = profile.GetFlightData(Game.CurrentLocation, (Global.FlightDestinationType)i);
            if (flightData != null)
            {
                seatingPlan.CurrentNumFullSeats = flightData.m_numPassengers;
            }
            
            seatingPlan.NewNumFullSeats = seatingPlan.CurrentNumFullSeats + m_flightDestinationPassengers[i];

            // The profile gets the new total here, before any animation, so the saved count does
            // not depend on the tally finishing.
            if (flightData != null)
            {
                flightData.m_numPassengers = seatingPlan.NewNumFullSeats;
            }
            else
            {
                flightData = new ProfileManager.PlayerProfile.FlightData();
                flightData.m_numPassengers = seatingPlan.NewNumFullSeats;

                profile.AddFlightData(Game.CurrentLocation, (Global.FlightDestinationType)i, flightData);
            }

            // The passengers are in the profile now, no longer pending.
            m_flightDestinationPassengers[i] = 0;

            // Unlock the shopping screen when anyone gets a destination
			profile.ShoppingUnlocked = true;

            // Unlock the destination travel when someone fills up a plane
            if (seatingPlan.NewNumFullSeats >= Global.GetMaxPlaneSeats())
            {
                // Destination travel unlocks once any destination's total reaches the maximum
                // plane seats from Global.
                profile.DestinationTravelUnlocked = true;
            }

            // Cards start inactive, and Update reveals them one at a time.
            seatingPlanObj.SetActiveRecursively(false);

            m_seatingPlans.Add(seatingPlan);
        }

        // Continue stays hidden until every card has been tallied.
        m_continueButton.gameObject.SetActiveRecursively(false);

        // The window slides up from y -1500 to the position captured in Awake over 0.5 seconds,
        // regardless of Time.timeScale.
        this.transform.localPosition = new Vector3(0, -1500, 0);
        iTween.MoveTo(this.gameObject, iTween.Hash("x", m_defaultLocalPosition.x, "y", m_defaultLocalPosition.y, "z", m_defaultLocalPosition.z,
                                                   "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo,
                                                   "islocal", true,
                                                   "ignoretimescale", true));
    }

    /// <summary>
    /// Closes the window
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        DefaultCloseWindowTransition();
    }

    /// <summary>
    /// Add an amount of passengers to the flight destionation
    /// </summary>
    /// <param name="flightDestinationType"></param>
    /// <param name="numToAdd"></param>
    public void AddPassengerToFlightDestination(Global.FlightDestinationType flightDestinationType, int numToAdd)
    {
        // Only adds to the pending count; nothing reaches the profile until ShowWindow runs.
        m_flightDestinationPassengers[(int)flightDestinationType] += numToAdd;
    }

    /// <summary>
    /// Gets the number of passengers going to a destination
    /// </summary>
    /// <param name="flightDestinationType"></param>
    /// <returns></returns>
    public int GetNumPassengersOnFlightDestination(Global.FlightDestinationType flightDestinationType)
    {
        ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
        ProfileManager.PlayerProfile.FlightData flightData;

        int total = 0;

        // Get and of the complete passenger travelers so far
        flightData = profile.GetFlightData(Game.CurrentLocation, flightDestinationType);
        if (flightData != null)
        {
            total += flightData.m_numPassengers;
        }

        // Get any of the pending passengers
        if (m_flightDestinationPassengers != null)
        {
            // The null check covers the array after OnDestroy clears it. The result is saved plus
            // pending, for example 4 + 3 = 7.
            total += m_flightDestinationPassengers[(int)flightDestinationType];
        }

        return total;
    }

    /// <summary>
    /// See MonoBehaviour.Update()
    /// </summary>
    public void Update()
    {
        m_tallyTimer -= Time.deltaTime;

        switch(m_seatingPlanTallyState)
        {
            // Show ticket state
            case SeatingPlanTallyState.ShowTicket:
            {
                // When every card is done, trophies unlock, the continue button appears with a
                // punch-scale, and the state moves to Finished.
                if (m_numSeatingPlansTallied >= m_seatingPlans.Count)
                {
                    // None left
                    TrophyManager.Instance.UnlockTrophies(TrophyManager.UnlockType.CarreerFlightTallyFinished);

                    m_continueButton.gameObject.SetActiveRecursively(true);
                    iTween.PunchScale(m_continueButton.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f,
                                                                               "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));

                    m_seatingPlanTallyState = SeatingPlanTallyState.Finished;
                }
                else
                {
                    m_currentSeatingPlan = m_seatingPlans[m_numSeatingPlansTallied];
                    m_currentSeatingPlan.Show(true);
                    m_currentSeatingPlan.EnableAudio(true);

                    float midTickets = ((m_seatingPlans.Count - 1) * 200.0f);

                    // Cards are spaced 200 units apart and centred on x 0: with 3 cards,
                    // midTickets is 400, giving x values of -200, 0 and 200. The y value is random
                    // between -60 and 0.
                    Vector3 pos = new Vector3(-(midTickets / 2.0f) + (200.0f * m_numSeatingPlansTallied), UnityEngine.Random.Range(-60.0f, 0.0f), 0.0f);

                    // Rotate
                    float rot = UnityEngine.Random.Range(2.0f, 5.0f);

                    // The tilt is 2 to 5 degrees; the integer Range returns 0 or 1, so the sign
                    // flips about half the time.
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        rot *= -1.0f;
                    }

                    m_currentSeatingPlan.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, rot));
                    
                    // Move into view
                    Vector3 startPos = pos + new Vector3(0.0f, -1000.0f, 0.0f);
                    // The card starts 1000 units below its slot and eases up over 0.5 seconds,
                    // with the ticket sound played as it moves.
                    m_currentSeatingPlan.transform.localPosition = startPos;

                    iTween.MoveTo(m_currentSeatingPlan.gameObject, iTween.Hash("x", pos.x, "y", pos.y, "z", pos.z,
                                                                               "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo,
                                                                               "islocal", true,
                                                                               "ignoretimescale", true));

                    m_seatingPlanTallyState = SeatingPlanTallyState.ShowingPlane;
                    // Waits 0.5 seconds for the card to arrive before tallying starts.
                    m_tallyTimer = 0.5f;

                    AudioManager.Instance.Play(m_ticketAudioClip, this.transform);
                }

                break;
            }

            // Showing plane state
            case SeatingPlanTallyState.ShowingPlane:
            {
                if (m_tallyTimer <= 0.0f)
                {
                    m_seatingPlanTallyState = SeatingPlanTallyState.TallySeats;
                    m_tallyTimer = 0.5f;
                }

                break;
            }

            // Tally seats state
            case SeatingPlanTallyState.TallySeats:
            {
                if (m_tallyTimer <= 0.0f)
                {
                    // Fill in seats up to new seats
                    if (m_currentSeatingPlan.CurrentNumFullSeats < m_currentSeatingPlan.NewNumFullSeats)
                    {
                        m_tallyTimer = 0.25f;
                        ++m_currentSeatingPlan.CurrentNumFullSeats;
                    }
                    else
                    {
                        // Plane out
                        m_seatingPlanTallyState = SeatingPlanTallyState.MovePlaneToDestination;
                        m_tallyTimer = 0.5f;
                    }
                }

                break;
            }

            // Plane out state
            case SeatingPlanTallyState.MovePlaneToDestination:
            {
                if (m_tallyTimer <= 0.0f)
                {
                    // After a 0.5 second hold, the next card is dealt.
                    ++m_numSeatingPlansTallied;
                    m_seatingPlanTallyState = SeatingPlanTallyState.ShowTicket;
                }

                break;
            }
        }
    }
}
