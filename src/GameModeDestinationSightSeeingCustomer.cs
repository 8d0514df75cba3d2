/*
 * Runs one visitor in the sightseeing mode, on top of the GameModeCustomer it extends, which
 * supplies m_customer. Awake creates a satisfaction controller from the mode's prefab and hangs it
 * above the visitor. The station callbacks move the visitor between Waiting and Satisfied. While
 * Satisfied, Update counts down a random decision timer and then picks a new request from the
 * services that its station type, its own history and the mode's caps on open requests allow.
 * Update also ends the visit once satisfaction reaches 1, counted as served, or 0, counted as
 * lost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameModeDestinationSightSeeingCustomer : GameModeCustomer
{
	SatisfactionController m_satisfactionController;

	/// <summary>
	/// Update's decision logic acts only in Satisfied. Waiting is left by a station callback.
	/// Leaving stops the satisfaction checks for good.
	/// </summary>
	private enum State
	{
		None,
		Satisfied,
		Waiting,
		Leaving
	}

	private State m_state;
	/// <summary>
	/// Seconds left before the next request; it counts down only while the state is Satisfied.
	/// </summary>
	private float m_satisfiedTimer;
	public float m_minCustomerDecisionTime;
	public float m_maxCustomerDecisionTime;

	/// <summary>
	/// Added to satisfaction for each completed service.
	/// </summary>
	public float m_serviceSatisfactionBoost;

	private int m_numPicturesTaken;
	private int m_numSightsSeen;
	/// <summary>
	/// Reset on every station arrival, so it counts only sights seen at the current station.
	/// </summary>
	private int m_numSightsSeenAtThisStation;
	private int m_numTimesInfoReceived;

	public override void Awake()
	{
		base.Awake();

		// The as cast gives null when the current mode is not the sightseeing mode, and the
		// Instantiate below then fails, so visitors must only be created while that mode is
		// running.
		GameModeDestinationSightSeeing gameModeRef = (ScreenManager.Instance.CurrentScreen.GameMode as GameModeDestinationSightSeeing);

		GameObject satisfactionControllerGO = (GameObject)Instantiate(gameModeRef.m_satisfactionControllerPrefab);
		satisfactionControllerGO.transform.parent = gameObject.transform;
		satisfactionControllerGO.transform.localPosition = new Vector3(0, 20, 20);

		m_satisfactionController = satisfactionControllerGO.GetComponent<SatisfactionController>();

		// Visitors start in None, so no request is picked until a station callback moves them to
		// Satisfied.
		m_state = State.None;
		m_numPicturesTaken = 0;
		m_numSightsSeen = 0;
		m_numSightsSeenAtThisStation = 0;
		m_numTimesInfoReceived = 0;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_satisfactionController = null;
	}

	public void Update()
	{
		switch (m_state)
		{
			case State.Satisfied:
				{
					m_satisfiedTimer -= Time.deltaTime;

					if (m_satisfiedTimer <= 0)
					{
						// Without a station the expired timer stays at or below zero, and the
						// decision is retried every frame until the visitor has a station.
						if (m_customer.CurrentStation != null)
						{
							// new service
							GameModeDestinationSightSeeing destinationSightSeeingGameMode = (GameModeDestinationSightSeeing)ScreenManager.Instance.CurrentScreen.GameMode;

							if (destinationSightSeeingGameMode == null)
							{
								return;
							}

							// Worry about too many pictures or sightseeing requests...
							int numSightsSeeingRequests = 0;
							int numPictureRequests = 0;
							int numInfoRequests = 0;

							foreach (Customer customer in CharacterManager.ActiveCustomers)
							{
								if (customer == m_customer)
								{
									continue;
								}

								if (customer.CurrentStation == null)
								{
									continue;
								}

								if (customer.DesiredService == ServicesManager.ServiceType.None)
								{
									continue;
								}

								if (customer.DesiredService == ServicesManager.ServiceType.Picture)
								{
									++numPictureRequests;
								}

								if (customer.DesiredService == ServicesManager.ServiceType.Sightseeing)
								{
									++numSightsSeeingRequests;
								}

								if (customer.DesiredService == ServicesManager.ServiceType.Info)
								{
									++numInfoRequests;
								}
							}

							// Candidates depend on the station type. Photograph offers Sightseeing
							// and Info. Viewfinder adds Picture. Waiting and Info ignore the
							// per-visitor sight cap, and Info offers Picture with no sight needed.
							// Example at a Viewfinder: no picture yet, one sight seen here, 2 of 3
							// picture requests open, 1 of 2 sights seen, info already received
							// once. That gives {Picture, Sightseeing}.
							List<ServicesManager.ServiceType> availableServices = new List<ServicesManager.ServiceType>();

							if (m_customer.CurrentStation.Type == Station.StationType.Photograph)
							{
								// if the customer hasn't seen many sights yet and there are sight seeing requests remaining, ask for sight seeing
								if ((m_numSightsSeen < destinationSightSeeingGameMode.m_maxSightsSeen) && (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Sightseeing)) && ((numSightsSeeingRequests < destinationSightSeeingGameMode.m_maxSightseeingRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Sightseeing);
								}

								// ask for info
								if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Info) && (m_numTimesInfoReceived <= 0) && ((numInfoRequests < destinationSightSeeingGameMode.m_maxInfoRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Info);
								}
							}
							else if (m_customer.CurrentStation.Type == Station.StationType.Viewfinder)
							{
								// if the customer hasn't taken a picture yet, has seen this sight, and there are picture requests remaining, ask for a picture
								if ((m_numPicturesTaken <= 0) && (m_numSightsSeenAtThisStation > 0) && ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Picture) && (numPictureRequests < destinationSightSeeingGameMode.m_maxPictureRequests))
								{
									availableServices.Add(ServicesManager.ServiceType.Picture);
								}

								// if the customer hasn't seen many sights yet and there are sight seeing requests remaining, ask for sight seeing
								if ((m_numSightsSeen < destinationSightSeeingGameMode.m_maxSightsSeen) && ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Sightseeing) && ((numSightsSeeingRequests < destinationSightSeeingGameMode.m_maxSightseeingRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Sightseeing);
								}

								// ask for info
								if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Info) && (m_numTimesInfoReceived <= 0) && ((numInfoRequests < destinationSightSeeingGameMode.m_maxInfoRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Info);
								}
							}
							else if (m_customer.CurrentStation.Type == Station.StationType.Waiting)
							{
								// if there are sight seeing requests remaining, ask for sight seeing
								if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Sightseeing) && ((numSightsSeeingRequests < destinationSightSeeingGameMode.m_maxSightseeingRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Sightseeing);
								}

								// ask for info
								if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Info) && (m_numTimesInfoReceived <= 0) && ((numInfoRequests < destinationSightSeeingGameMode.m_maxInfoRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Info);
								}
							}
							else if (m_customer.CurrentStation.Type == Station.StationType.Info)
							{
								// if there are sight seeing requests remaining, ask for sight seeing
								if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Sightseeing) && ((numSightsSeeingRequests < destinationSightSeeingGameMode.m_maxSightseeingRequests)))
								{
									availableServices.Add(ServicesManager.ServiceType.Sightseeing);
								}

								// ask for a picture
								if ((m_numPicturesTaken <= 0) && ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Picture) && (numPictureRequests < destinationSightSeeingGameMode.m_maxPictureRequests))
								{
									availableServices.Add(ServicesManager.ServiceType.Picture);
								}
							}

							// pick a service
							if (availableServices.Count > 0)
							{
								// The integer Random.Range excludes its upper bound, so each
								// candidate is equally likely; with two candidates each has a 50%
								// chance.
								int randomServiceIndex = UnityEngine.Random.Range(0, availableServices.Count);
								ServicesManager.ServiceType randomService = availableServices[randomServiceIndex];

								m_customer.ClearDesiredServices();
								m_customer.AddDesiredService(randomService);

								m_state = State.Waiting;

								// If this station can provide the chosen service the visitor waits
								// here; otherwise it is flagged to walk to another station.
								if (m_customer.CurrentStation.SatisfiesService(randomService))
								{
									m_customer.WaitingForServiceAtStation = true;
									m_customer.WaitingToMoveToAnotherStation = false;
								}
								else
								{
									m_customer.WaitingForServiceAtStation = false;
									m_customer.WaitingToMoveToAnotherStation = true;
								}

								BalloonController.BalloonType balloonType = BalloonController.BalloonType.None;

								// MoveTo balloons point to the station type needed, and Request
								// balloons ask for service on the spot; the move flag is also
								// passed to ShowBalloon.
								if (m_customer.WaitingToMoveToAnotherStation)
								{
									switch (randomService)
									{
										case ServicesManager.ServiceType.Picture:
											balloonType = BalloonController.BalloonType.MoveTo_Picture;
											break;
										case ServicesManager.ServiceType.Sightseeing:
											balloonType = BalloonController.BalloonType.MoveTo_Viewfinder;
											break;
										case ServicesManager.ServiceType.Info:
											balloonType = BalloonController.BalloonType.MoveTo_Info;
											break;
									}
								}
								else
								{
									switch (randomService)
									{
										case ServicesManager.ServiceType.Picture:
											balloonType = BalloonController.BalloonType.Request_Photo;
											break;
										case ServicesManager.ServiceType.Sightseeing:
											balloonType = BalloonController.BalloonType.Request_Viewfinder;
											break;
										case ServicesManager.ServiceType.Info:
											balloonType = BalloonController.BalloonType.Request_Info;
											break;
									}
								}

								m_customer.BalloonController.ShowBalloon(balloonType, m_customer.WaitingToMoveToAnotherStation);
							}
							else
							{
								// With nothing to ask for, the visitor stays Satisfied and tries
								// again after a new random delay.
								m_satisfiedTimer = UnityEngine.Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
							}
						}
					}
				}
				break;
		}

		// Checked every frame in any state except Leaving, but only while the visitor is at a
		// station. Setting Leaving first makes each outcome fire once.
		if ((m_state != State.Leaving) && (m_customer.CurrentStation != null))
		{
			// Served: the visitor leaves, the meter hides, and the top bar counts a served
			// customer.
			if (m_satisfactionController.Satisfaction >= 1.0f)
			{
				m_state = State.Leaving;
				m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, 0.0f);

				m_satisfactionController.Hide();
				m_satisfactionController.GainSatisfaction(1, m_customer);

				(ScreenManager.Instance.CurrentScreen as DestinationScreen).DestinationRoot.m_destinationTopInterfaceBar.AddCustomerServed();
			}
			else if (m_satisfactionController.Satisfaction <= 0.0f)
			{
				m_state = State.Leaving;
				m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, null);

				m_satisfactionController.Hide();

				(ScreenManager.Instance.CurrentScreen as DestinationScreen).DestinationRoot.m_destinationTopInterfaceBar.AddCustomerLost(m_customer.gameObject);
			}
		}
	}

	public void ObjectPoolReset()
	{
		// A pooled visitor comes back as a new one: nothing asked or received yet.
		m_state = State.None;
		m_numPicturesTaken = 0;
		m_numSightsSeen = 0;
		m_numSightsSeenAtThisStation = 0;
		m_numTimesInfoReceived = 0;

		// The controller reference can be cleared, by OnDestroy or the property setter, so it is
		// checked before use.
		if (m_satisfactionController != null)
		{
			m_satisfactionController.ObjectPoolReset();
		}
	}

	/// <summary>
	/// Arrival only reacts when the wanted service matches the station type; any other pairing
	/// leaves state and flags as they were.
	/// </summary>
	public override void JustArrivedAtStation(Station station)
	{
		// Clearing this means a later Picture request at a Viewfinder needs a sight completed at
		// this very station.
		m_numSightsSeenAtThisStation = 0;

		if ((m_customer.DesiredService == ServicesManager.ServiceType.None) && (station.Type == Station.StationType.Waiting))
		{
			// should immediately go into satisfied
			if (m_customer.BalloonController != null)
			{
				m_customer.BalloonController.HideBalloon();
			}
			m_customer.WaitingToMoveToAnotherStation = false;
			m_customer.WaitingForServiceAtStation = false;

			m_state = State.Satisfied;
			// Arriving at a Waiting station with nothing wanted gives a short 1 to 2 second pause
			// before the first decision, instead of the mode's decision range.
			m_satisfiedTimer = UnityEngine.Random.Range(1.0f, 2.0f);

			if (m_satisfactionController != null)
			{
				m_satisfactionController.Show();
			}
		}
		// check for service expectation
		else if ((m_customer.DesiredService == ServicesManager.ServiceType.Picture) && (station.Type == Station.StationType.Photograph))
		{
			m_customer.WaitingToMoveToAnotherStation = false;
			m_customer.WaitingForServiceAtStation = true;
			m_customer.BalloonController.ShowBalloon(BalloonController.BalloonType.Request_Photo, m_customer.WaitingToMoveToAnotherStation);
			m_state = State.Waiting;

			if (m_satisfactionController != null)
			{
				m_satisfactionController.Show();
			}
		}
		else if ((m_customer.DesiredService == ServicesManager.ServiceType.Sightseeing) && (station.Type == Station.StationType.Viewfinder))
		{
			// Reaching a Viewfinder ends a sightseeing request on arrival: the desire is cleared
			// and the visitor becomes Satisfied. The counters and satisfaction are not changed
			// here; only JustCompletedServiceAtStation raises them.
			if (m_customer.BalloonController != null)
			{
				m_customer.BalloonController.HideBalloon();
			}
			m_customer.ClearDesiredServices();
			m_customer.AddDesiredService(ServicesManager.ServiceType.None);

			if (m_satisfactionController != null)
			{
				m_satisfactionController.Show();
			}
			m_customer.WaitingToMoveToAnotherStation = false;
			m_customer.WaitingForServiceAtStation = false;

			m_state = State.Satisfied;
			m_satisfiedTimer = UnityEngine.Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
		}
		else if ((m_customer.DesiredService == ServicesManager.ServiceType.Info) && (station.Type == Station.StationType.Info))
		{
			m_customer.WaitingToMoveToAnotherStation = false;
			m_customer.WaitingForServiceAtStation = true;
			m_customer.BalloonController.ShowBalloon(BalloonController.BalloonType.Request_Info, m_customer.WaitingToMoveToAnotherStation);
			m_state = State.Waiting;

			if (m_satisfactionController != null)
			{
				m_satisfactionController.Show();
			}
		}
	}

	/// <summary>
	/// Counts the service by type, raises satisfaction, clears the request back to None and returns
	/// to Satisfied with a fresh decision delay.
	/// </summary>
	public override void JustCompletedServiceAtStation(ServicesManager.ServiceType serviceType, Customer customer)
	{
		if (serviceType == ServicesManager.ServiceType.Sightseeing)
		{
			++m_numSightsSeen;
			++m_numSightsSeenAtThisStation;
		}

		if (serviceType == ServicesManager.ServiceType.Picture)
		{
			++m_numPicturesTaken;
		}

		if (serviceType == ServicesManager.ServiceType.Info)
		{
			++m_numTimesInfoReceived;
		}

		// Example: at 0.95 with a boost of 0.1 the total reaches 1.05, so the next Update sends
		// the visitor off as served.
		m_satisfactionController.Satisfaction += m_serviceSatisfactionBoost;

		if (m_customer.BalloonController != null)
		{
			m_customer.BalloonController.HideBalloon();
		}
		m_customer.ClearDesiredServices();
		m_customer.AddDesiredService(ServicesManager.ServiceType.None);

		if (m_satisfactionController != null)
		{
			m_satisfactionController.Show();
		}
		m_customer.WaitingToMoveToAnotherStation = false;
		m_customer.WaitingForServiceAtStation = false;

		m_state = State.Satisfied;
		m_satisfiedTimer = UnityEngine.Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
	}

	/// <summary>
	/// Exposes the visitor's meter; setting it replaces the instance that Awake created.
	/// </summary>
	public SatisfactionController SatisfactionController { get { return m_satisfactionController; } set { m_satisfactionController = value; } }
}
