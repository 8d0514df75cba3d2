using UnityEngine;

/// <summary>
/// The clerk walks to its spot at the station given as param1 (a cash desk whose customers are
/// still on their way) and waits there; once one of them is waiting for service it hands over to
/// PerformServiceOnCustomerAtStation, and it gives up when nobody is coming any more.
/// </summary>
public class PlayerBrainState_WaitAtStationBeforePerformingService : PlayerBrainStateAtStation
{
	private enum SubState
	{
		MovingToStation,
		Waiting,
		Done
	}

	private SubState	m_subState;

	public PlayerBrainState_WaitAtStationBeforePerformingService(string name, BrainController brainController) : base(name, brainController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		m_subState = WalkToStation(param1) ? SubState.MovingToStation : SubState.Done;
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
				HandOver("PerformServiceOnCustomerAtStation");
			}
			else if (!m_station.CanWaitAtStationBeforePerformingService(m_player))
			{
				m_subState = SubState.Done;
			}
			break;
		case SubState.Done:
			Finish();
			break;
		}
	}

	protected override void ReportFinished()
	{
		m_player.FinishedPerformingServiceOnCustomerAtStation(m_station);
	}
}
