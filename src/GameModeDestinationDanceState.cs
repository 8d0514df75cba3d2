using UnityEngine;

/// <summary>
/// Shared base type for the dance level's states; it adds nothing to GameState.
/// </summary>
public abstract class GameModeDestinationDanceState : GameState
{
	public GameModeDestinationDanceState( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
