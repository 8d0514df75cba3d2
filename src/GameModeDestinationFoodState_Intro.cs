using UnityEngine;

/// <summary>
/// The player walks in; play starts once the player arrives, as at the beach.
/// </summary>
public class GameModeDestinationFoodState_Intro : GameModeDestinationBeachState_Intro
{
	public GameModeDestinationFoodState_Intro( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
