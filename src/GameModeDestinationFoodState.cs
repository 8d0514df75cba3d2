using UnityEngine;

/// <summary>
/// Shared base type for the food level's states; it adds nothing to GameState.
/// </summary>
public abstract class GameModeDestinationFoodState : GameState
{
	public GameModeDestinationFoodState( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
