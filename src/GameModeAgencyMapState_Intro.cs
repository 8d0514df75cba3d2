using UnityEngine;

/// <summary>
/// Arrival on the agency map (a newly unlocked agency's sequence plays in the interface on its own):
/// goes idle once the screen has faded in.
/// </summary>
public class GameModeAgencyMapState_Intro : GameModeAgencyMapState
{
	public GameModeAgencyMapState_Intro(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		if (ScreenManager.Instance.FadeState == ScreenManager.FadeStateType.FadeInFinished)
		{
			m_gameMode.GameStateController.ChangeState("Idle", null, null);
		}
	}
}
