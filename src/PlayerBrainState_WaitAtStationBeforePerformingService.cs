using UnityEngine;

/// <summary>
/// The clerk walks to its spot at the station given as param1 (a cash desk whose customers are
/// still on their way) and waits there; once one of them is waiting for service it hands over to
/// PerformServiceOnCustomerAtStation, and it gives up when nobody is coming any more.
/// </summary>
public class PlayerBrainState_WaitAtStationBeforePerformingService : PlayerBrainState
{
	private enum SubState
	{
		MovingToStation,
		Waiting,
		Done
	}

	private Station		m_station;
	private SubState	m_subState;
	private bool		m_finished;

	public PlayerBrainState_WaitAtStationBeforePerformingService(string name, BrainController brainController) : base(name, brainController)
	{
	}

	~PlayerBrainState_WaitAtStationBeforePerformingService()
	{
		m_station = null;
	}

	public override void Enter(object param1, object param2)
	{
		m_station = (Station)param1;
		m_finished = false;

		m_station.AddReservation(m_player);
		Station.Location location = m_station.GetReservedLocation(m_player);
		if (location == null)
		{
			m_subState = SubState.Done;
			return;
		}

		Vector3 target = m_station.TransformPointNoScale(location.Position);
		if ((m_player.Position - target).sqrMagnitude > 25.0f && !m_player.MoveTo(target))
		{
			m_subState = SubState.Done;
			return;
		}
		m_subState = SubState.MovingToStation;
	}

	public override void Exit()
	{
		if (!m_finished)
		{
			if (m_player.SteeringController.FollowRoute.IsOn)
			{
				m_player.StopMoveTo();
			}
			ReleaseStation();
		}
		m_station = null;
	}

	public override void Update()
	{
		switch (m_subState)
		{
		case SubState.MovingToStation:
			if (m_player.ArrivedAtMoveToLocation())
			{
				m_station.AddOccupant(m_player);
				m_player.MotionController.ChangeState("Idle", m_station.GetPerformServiceDirectionType(ServicesManager.ServiceType.Pay), Character.MotionType.StandIdle);
				m_subState = SubState.Waiting;
			}
			break;
		case SubState.Waiting:
			if (m_station.IsOccupantWaitingForService())
			{
				// The task stays current: the serving state keeps the spot and reports it finished.
				m_finished = true;
				m_player.BrainController.ChangeState("PerformServiceOnCustomerAtStation", m_station);
			}
			else if (!m_station.CanWaitAtStationBeforePerformingService(m_player))
			{
				m_subState = SubState.Done;
			}
			break;
		case SubState.Done:
			m_finished = true;
			ReleaseStation();
			m_player.BrainController.ChangeState("Idle");
			break;
		}
	}

	private void ReleaseStation()
	{
		m_station.RemoveOccupant(m_player);
		m_station.RemoveReservation(m_player);
		m_player.FinishedPerformingServiceOnCustomerAtStation(m_station);
	}
}
