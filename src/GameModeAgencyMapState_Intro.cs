using UnityEngine;

/// <summary>
/// Arrival on the agency map: keeps what the log books marked as seen (a newly unlocked agency's
/// sequence, which the interface plays on its own) and goes idle once the screen has faded in.
/// </summary>
public class GameModeAgencyMapState_Intro : GameModeAgencyMapState
{
	public GameModeAgencyMapState_Intro(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		// The interface marks the unlock sequence as seen when it starts it; saving here keeps it
		// from playing again after a restart.
		ProfileManager.Instance.WriteProfiles();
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
