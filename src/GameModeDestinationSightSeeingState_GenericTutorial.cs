using UnityEngine;

/// <summary>
/// Shows the tutorial window that explains every destination, then the intro.
/// </summary>
public class GameModeDestinationSightSeeingState_GenericTutorial : GameModeDestinationSightSeeingState
{
	private InGameTutorialInfoWindow m_tutorialWindow = null;

	public GameModeDestinationSightSeeingState_GenericTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		m_tutorialWindow = destinationRoot.m_genericTutorialWindow;
		m_tutorialWindow.m_continueButton.SetInputDelegate( ButtonInputDelegate );
		m_tutorialWindow.ShowWindow( true );
	}

	public override void Exit()
	{
		m_tutorialWindow = null;
	}

	public override void Update()
	{
	}

	private void ButtonInputDelegate( ref POINTER_INFO pointerInfo )
	{
		if ( pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && m_tutorialWindow != null && pointerInfo.targetObj == m_tutorialWindow.m_continueButton )
		{
			AudioManager.Instance.PlayDefaultButtonClick();
			m_tutorialWindow.CloseWindow();

			ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
			profile.SetHasSeenTutorial( Global.TutorialType.DestinationGeneric, true );

		// Sightseeing has no tutorial of its own.
		m_gameMode.GameStateController.ChangeState( "Intro" );
		}
	}
}
