using UnityEngine;

/// <summary>
/// Base for the agency map's states; adds nothing to GameState.
/// </summary>
public abstract class GameModeAgencyMapState : GameState
{
	public GameModeAgencyMapState(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}
}
