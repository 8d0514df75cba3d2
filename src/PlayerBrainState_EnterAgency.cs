using UnityEngine;

/// <summary>
/// The clerk appears at a spawn point of the player path and walks in to a game start node, then
/// goes idle. The game modes poll ArrivedAtMoveToLocation to start the day.
/// </summary>
public class PlayerBrainState_EnterAgency : PlayerBrainState
{
	public PlayerBrainState_EnterAgency(string name, BrainController brainController) : base(name, brainController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		m_player.MotionController.ChangeState("Idle");

		// The walk starts here, so ArrivedAtMoveToLocation is false right after the change.
		if (m_player.Path != null)
		{
			m_player.transform.position = m_player.Path.GetRandomSpawnStartNode().Position;
			m_player.MoveTo(m_player.Path.GetRandomGameStartNode().Position);
		}
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		if (m_player.ArrivedAtMoveToLocation())
		{
			m_player.BrainController.ChangeState("Idle");
		}
	}
}
