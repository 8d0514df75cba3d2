using UnityEngine;

/// <summary>
/// The clerk walks to its spot at the station given as param1 and serves, one after another, every
/// customer there waiting for a service the station offers, playing the station's work animations;
/// then it frees the spot, reports the task finished and goes idle.
/// </summary>
public class PlayerBrainState_PerformServiceOnCustomerAtStation : PlayerBrainStateAtStation
{
	private enum SubState
	{
		MovingToStation,
		StartNextService,
		PerformingService,
		EndingService,
		Done
	}

	private SubState	m_subState;

	public PlayerBrainState_PerformServiceOnCustomerAtStation(string name, BrainController brainController) : base(name, brainController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		m_subState = WalkToStation(param1) ? SubState.MovingToStation : SubState.Done;
	}

	/// <summary>
	/// Cancelled before the end (right click): the station's own timer finishes any service already
	/// started.
	/// </summary>
	protected override void StopWork()
	{
		if (m_player.MotionController.CurrentState == m_player.m_motionStatePerformService)
		{
			m_player.MotionController.ChangeState("Idle");
		}
	}

	public override void Update()
	{
		switch (m_subState)
		{
		case SubState.MovingToStation:
			if (m_player.ArrivedAtMoveToLocation())
			{
				m_station.AddOccupant(m_player);
				m_station.InitializePerformingService();
				m_subState = SubState.StartNextService;
			}
			break;
		case SubState.StartNextService:
			{
				// A customer that just paid happily holds the clerk back while it cheers.
				if (m_player.PerformServiceDelay > 0.0f)
				{
					break;
				}
				Customer customer = m_station.GetNextCustomerToServe(m_player.Position);
				if (customer == null)
				{
					// InitializePerformingService made the station unselectable; nobody is left here.
					m_station.IsHighlightable = true;
					if (m_player.MotionController.CurrentState == m_player.m_motionStatePerformService)
					{
						m_player.m_motionStatePerformService.EndService();
						m_subState = SubState.EndingService;
					}
					else
					{
						m_subState = SubState.Done;
					}
					break;
				}
				ServicesManager.ServiceType serviceType = customer.DesiredService;
				if (m_player.MotionController.CurrentState != m_player.m_motionStatePerformService)
				{
					m_player.MotionController.ChangeState("PerformService", m_station, serviceType);
				}
				m_station.StartPerformingService(serviceType, customer, m_player);
				m_subState = SubState.PerformingService;
			}
			break;
		case SubState.PerformingService:
			// The next customer is looked at in a later frame, after the station has completed
			// this service in its own Update.
			if (m_station.IsFinishedPerformingService())
			{
				m_subState = SubState.StartNextService;
			}
			break;
		case SubState.EndingService:
			if (m_player.MotionController.CurrentState != m_player.m_motionStatePerformService)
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
