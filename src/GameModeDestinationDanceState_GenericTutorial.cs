using UnityEngine;

/// <summary>
/// The tutorial window that explains every destination, as at the beach.
/// </summary>
public class GameModeDestinationDanceState_GenericTutorial : GameModeDestinationBeachState_GenericTutorial
{
	public GameModeDestinationDanceState_GenericTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
