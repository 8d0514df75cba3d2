using UnityEngine;

/// <summary>
/// The tutorial window that explains every destination, as at the beach.
/// </summary>
public class GameModeDestinationSightSeeingState_GenericTutorial : GameModeDestinationBeachState_GenericTutorial
{
	public GameModeDestinationSightSeeingState_GenericTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
