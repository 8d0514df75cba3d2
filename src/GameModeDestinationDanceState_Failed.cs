using UnityEngine;

/// <summary>
/// Every life is lost: the player and the clock stop, and the failed screen (which pauses the game)
/// offers to retry the destination or go back to the world map.
/// </summary>
public class GameModeDestinationDanceState_Failed : GameModeDestinationDanceState
{
	public GameModeDestinationDanceState_Failed( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		CharacterManager.Player.ReadyToAcceptTasks = false;
		CharacterManager.Player.ClearTaskQueue();
		DayManager.ClockCountdownEnabled = false;

		// The song stops with the round.
		DestinationTypeDanceRoot destinationTypeRoot = (DestinationTypeDanceRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot;
		destinationTypeRoot.m_microGameDance.StopSong();

		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		destinationRoot.m_destinationFailedScreen.ShowWindow( true );
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
	}
}
