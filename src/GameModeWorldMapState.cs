using UnityEngine;

/// <summary>
/// Base for the world map's states; adds nothing to GameState.
/// </summary>
public abstract class GameModeWorldMapState : GameState
{
	public GameModeWorldMapState(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}
}
