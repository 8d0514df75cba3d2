using UnityEngine;

/// <summary>
/// The player browses the log books; their buttons pick an agency or go back.
/// </summary>
public class GameModeAgencyMapState_Idle : GameModeAgencyMapState
{
	public GameModeAgencyMapState_Idle(string name, GameStateController gameStateController)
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
	}
}
