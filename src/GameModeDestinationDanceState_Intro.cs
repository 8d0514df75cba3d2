using UnityEngine;

/// <summary>
/// The player walks in; play starts once the player arrives, as at the beach.
/// </summary>
public class GameModeDestinationDanceState_Intro : GameModeDestinationBeachState_Intro
{
	public GameModeDestinationDanceState_Intro( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
