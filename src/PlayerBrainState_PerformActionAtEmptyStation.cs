using UnityEngine;

/// <summary>
/// The clerk walks to its spot at the station given as param1 and performs the station's own action
/// there (pick up a plate, dump what it carries), then reports the task finished and goes idle.
/// </summary>
public class PlayerBrainState_PerformActionAtEmptyStation : PlayerBrainState
{
	private enum SubState
	{
		MovingToStation,
		PerformingAction,
		Done
	}

	private Station		m_station;
	private SubState	m_subState;
	private bool		m_finished;

	public PlayerBrainState_PerformActionAtEmptyStation(string name, BrainController brainController) : base(name, brainController)
	{
	}

	~PlayerBrainState_PerformActionAtEmptyStation()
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
				// The station may have changed on the way (plate taken, hands emptied).
				if (m_station.CanPerformActionAtEmptyStation(m_player))
				{
					m_station.StartPerformingActionAtEmptyStation();
					m_subState = SubState.PerformingAction;
				}
				else
				{
					m_subState = SubState.Done;
				}
			}
			break;
		case SubState.PerformingAction:
			if (m_station.IsFinishedPerformingActionAtEmptyStation())
			{
				m_station.FinishPerformingActionAtEmptyStation();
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
		m_player.FinishedPerformingActionAtEmptyStation(m_station);
	}
}
