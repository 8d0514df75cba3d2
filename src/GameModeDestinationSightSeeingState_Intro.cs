using UnityEngine;

/// <summary>
/// The player walks in; play starts once the player arrives, as at the beach.
/// </summary>
public class GameModeDestinationSightSeeingState_Intro : GameModeDestinationBeachState_Intro
{
	public GameModeDestinationSightSeeingState_Intro( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
