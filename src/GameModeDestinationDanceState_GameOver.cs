using UnityEngine;

/// <summary>
/// The day is over as at the beach; the song and its window end with it.
/// </summary>
public class GameModeDestinationDanceState_GameOver : GameModeDestinationBeachState_GameOver
{
	public GameModeDestinationDanceState_GameOver( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		base.Enter( param1, param2 );

		// The song stops with the round.
		DestinationTypeDanceRoot destinationTypeRoot = (DestinationTypeDanceRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot;
		destinationTypeRoot.m_microGameDance.StopSong();
		destinationTypeRoot.m_microGameDance.CloseMicroGame();
	}
}
