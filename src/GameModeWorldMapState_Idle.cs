using UnityEngine;

/// <summary>
/// Nothing left to show on arrival: the player uses the log book, whose buttons change the screen.
/// </summary>
public class GameModeWorldMapState_Idle : GameModeWorldMapState
{
	public GameModeWorldMapState_Idle(string name, GameStateController gameStateController)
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
