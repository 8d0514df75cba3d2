using UnityEngine;

/// <summary>
/// The day is over: the guests still present leave, the end notifier shows, and then the tally.
/// </summary>
public class GameModeDestinationSightSeeingState_GameOver : GameModeDestinationSightSeeingState
{
	private NotifierWindow m_endNotifierWindow = null;

	private enum SubState
	{
		ShowingEndNotifier = 0,
		ShowingTallyScreen,
		Finished
	}
	private SubState m_subState = SubState.ShowingEndNotifier;

	public GameModeDestinationSightSeeingState_GameOver( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		CharacterManager.Player.ReadyToAcceptTasks = false;
		CharacterManager.Player.ClearTaskQueue();
		CharacterManager.Player.MotionController.ChangeState( "Cheer" );

		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		if ( destinationRoot != null )
		{
			m_endNotifierWindow = destinationRoot.m_gameEndNotifierWindow;
			m_endNotifierWindow.ShowWindow( false );
		}

		// Every guest still present is forced to leave from the station it is at.
		foreach ( Customer activeCustomer in CharacterManager.ActiveCustomers )
		{
			activeCustomer.BrainController.ForceChangeState( "LeaveAgency", activeCustomer.CurrentStation );
		}
		m_subState = SubState.ShowingEndNotifier;

		AudioManager.Instance.ChangeMusicTrack( destinationRoot.m_tallyMusicTrack, true );
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		switch ( m_subState )
		{
			case ( SubState.ShowingEndNotifier ):
				// The tally opens only after all guests are gone, the end notifier is closed and
				// no other window has focus.
				if ( ( CharacterManager.ActiveCustomers.Count <= 0 ) && !m_endNotifierWindow.gameObject.active && !InterfaceManager.DoesWindowAlreadyHaveFocus )
				{
					//Show the end stat screen.
					m_subState = SubState.ShowingTallyScreen;
					DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
					destinationRoot.m_destinationTallyScreen.ShowWindow( true );
				}
				break;
			default:
				break;
		}
	}
}
