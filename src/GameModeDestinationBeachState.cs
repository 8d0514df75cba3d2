/*
 * Common base for the beach destination's game states; it adds nothing to GameState.
 */
using UnityEngine;

public abstract class GameModeDestinationBeachState : GameState
{
	public GameModeDestinationBeachState( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
