using UnityEngine;

/// <summary>
/// Shared base type for the sightseeing level's states; it adds nothing to GameState.
/// </summary>
public abstract class GameModeDestinationSightSeeingState : GameState
{
	public GameModeDestinationSightSeeingState( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
