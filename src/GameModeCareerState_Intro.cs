using UnityEngine;

/// <summary>
/// Start of a working day: the clerk walks into the agency, then the day begins.
/// </summary>
public class GameModeCareerState_Intro : GameModeCareerState
{
	public GameModeCareerState_Intro(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		// No customers and no clock until the clerk is in.
		CharacterManager.SpawnCustomers = false;
		DayManager.ClockCountdownEnabled = false;

		CharacterManager.Player.BrainController.ChangeState("EnterAgency", null, null);
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		if (CharacterManager.Player.ArrivedAtMoveToLocation() == true)
		{
			m_gameMode.GameStateController.ChangeState("InGame", null, null);
		}
	}
}
