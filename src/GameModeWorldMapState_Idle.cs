using UnityEngine;

/// <summary>
/// Nothing to do: the player uses the log book, whose buttons change the screen. Intro leaves the
/// world map in ShowDialogs, which ends the same way, so no state changes to this one.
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
