using UnityEngine;

/// <summary>
/// Every life is lost as at the beach; the song stops with it.
/// </summary>
public class GameModeDestinationDanceState_Failed : GameModeDestinationBeachState_Failed
{
	public GameModeDestinationDanceState_Failed( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		base.Enter( param1, param2 );

		// The song stops with the round.
		DestinationTypeDanceRoot destinationTypeRoot = (DestinationTypeDanceRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot;
		destinationTypeRoot.m_microGameDance.StopSong();
	}
}
