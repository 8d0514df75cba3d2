using UnityEngine;

/// <summary>
/// The clerk walks to its spot at the station given as param1 and performs the station's own action
/// there (pick up a plate, dump what it carries), then reports the task finished and goes idle.
/// </summary>
public class PlayerBrainState_PerformActionAtEmptyStation : PlayerBrainStateAtStation
{
	private enum SubState
	{
		MovingToStation,
		PerformingAction,
		Done
	}

	private SubState	m_subState;

	public PlayerBrainState_PerformActionAtEmptyStation(string name, BrainController brainController) : base(name, brainController)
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
			Finish();
			break;
		}
	}

	protected override void ReportFinished()
	{
		m_player.FinishedPerformingActionAtEmptyStation(m_station);
	}
}
