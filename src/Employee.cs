using UnityEngine;

/// <summary>
/// A clerk who looks after its own desks: the player leaves those to it, and it walks over and
/// serves each customer waiting there.
/// </summary>
public class Employee : Character
{
	private enum TaskState
	{
		Idle,
		MoveToStation,
		PerformService,
	}

	public Station[] m_stationsToLookAfter;

	private TaskState m_taskState;
	private Station m_currentStation;

	public override void Awake()
	{
		base.Awake();
		m_characterType = CharacterType.Employee;

		// Staff walk the same path as the player.
		GameObject staffPath = GameObject.FindWithTag("PlayerPath");
		if (staffPath != null)
		{
			m_path = staffPath.GetComponent<Path>();
		}

		m_taskState = TaskState.Idle;
		m_currentStation = null;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_stationsToLookAfter = null;
		m_currentStation = null;
	}

	public override void SpawnedIn()
	{
		m_motionController.ChangeState("Idle");
	}

	public bool IsLookingAfterStation(Station station)
	{
		if (m_stationsToLookAfter == null || station == null)
		{
			return false;
		}
		foreach (Station stationLookedAfter in m_stationsToLookAfter)
		{
			if (stationLookedAfter == station)
			{
				return true;
			}
		}
		return false;
	}

	public override void Update()
	{
		base.Update();

		switch (m_taskState)
		{
		case TaskState.Idle:
			if (m_stationsToLookAfter == null)
			{
				break;
			}
			foreach (Station station in m_stationsToLookAfter)
			{
				if (station != null && station.CanPerformServiceOnCustomerAtStation(this) && MoveToStation(station))
				{
					break;
				}
			}
			break;

		case TaskState.MoveToStation:
			if (ArrivedAtMoveToLocation())
			{
				m_currentStation.AddOccupant(this);
				m_currentStation.InitializePerformingService();
				ServeNextCustomer();
			}
			break;

		case TaskState.PerformService:
			// The station turns highlightable again once it has finished the service.
			if (m_currentStation.IsHighlightable)
			{
				m_currentStation.InitializePerformingService();
				ServeNextCustomer();
			}
			break;
		}
	}

	private bool MoveToStation(Station station)
	{
		if (!station.AddReservation(this))
		{
			return false;
		}
		Station.Location location = station.GetReservedLocation(this);
		if (location == null || !MoveTo(station.TransformPointNoScale(location.Position)))
		{
			station.RemoveReservation(this);
			return false;
		}

		m_motionController.ForceChangeState("Idle");
		m_currentStation = station;
		m_taskState = TaskState.MoveToStation;
		return true;
	}

	/// <summary>
	/// Starts the service on the next waiting customer at the current desk, or leaves the desk when
	/// nobody is left to serve.
	/// </summary>
	private void ServeNextCustomer()
	{
		Customer customer = m_currentStation.GetNextCustomerToServe(Position);
		while (customer != null)
		{
			ServicesManager.ServiceType serviceType = customer.DesiredService;
			m_currentStation.StartPerformingService(serviceType, customer, this);

			// A customer the station accepted is no longer waiting for service.
			if (!customer.WaitingForServiceAtStation)
			{
				ChangeDirection(m_currentStation.GetPerformServiceDirectionType(serviceType));
				ChangeMotion(m_currentStation.GetPerformServiceIdleMotionType(serviceType));
				m_taskState = TaskState.PerformService;
				return;
			}
			customer = m_currentStation.GetNextCustomerToServe(Position);
		}

		m_currentStation.IsHighlightable = true;
		m_currentStation.RemoveOccupant(this);
		m_currentStation.RemoveReservation(this);
		m_currentStation = null;
		m_motionController.ForceChangeState("Idle");
		m_taskState = TaskState.Idle;
	}
}
