using UnityEngine;

/// <summary>
/// The tutorial window that explains every destination, as at the beach.
/// </summary>
public class GameModeDestinationFoodState_GenericTutorial : GameModeDestinationBeachState_GenericTutorial
{
	public GameModeDestinationFoodState_GenericTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
