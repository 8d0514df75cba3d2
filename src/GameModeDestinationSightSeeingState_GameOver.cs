using UnityEngine;

/// <summary>
/// The day is over: the guests still present leave, the end notifier shows, and then the tally.
/// </summary>
public class GameModeDestinationSightSeeingState_GameOver : GameModeDestinationBeachState_GameOver
{
	public GameModeDestinationSightSeeingState_GameOver( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
