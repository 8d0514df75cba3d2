using UnityEngine;

/// <summary>
/// The clerk has no task: it stands (or finishes a direct walk) until Player.PerformTasks hands it
/// the next queued task.
/// </summary>
public class PlayerBrainState_Idle : PlayerBrainState
{
	public PlayerBrainState_Idle(string name, BrainController brainController) : base(name, brainController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		// A cancelled task can leave the work animation running; walking or cheering is left alone.
		if (m_player.MotionController.CurrentState == m_player.m_motionStatePerformService)
		{
			m_player.MotionController.ChangeState("Idle");
		}
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
	}
}
