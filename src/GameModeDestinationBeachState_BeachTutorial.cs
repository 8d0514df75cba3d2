/*
 * A game state that shows a destination tutorial window (the beach one by default) and waits for
 * its continue button. Enter takes the window from the root of the current screen, which must be a
 * DestinationScreen, routes the button's input to ButtonInputDelegate and shows the window. A tap
 * on that button closes the window, marks TutorialType as seen in the current player profile and
 * switches the controller to "Intro". A subclass can override TutorialWindow and TutorialType
 * together to run the same flow for another destination.
 */
using UnityEngine;

/// <summary>
/// Shows the tutorial window that explains the beach destination (or, in a subclass, another
/// destination's), then the intro.
/// </summary>
public class GameModeDestinationBeachState_BeachTutorial : GameModeDestinationBeachState
{
	private InGameTutorialInfoWindow m_tutorialWindow = null;

	public GameModeDestinationBeachState_BeachTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		m_tutorialWindow = TutorialWindow( destinationRoot );
		m_tutorialWindow.m_continueButton.SetInputDelegate( ButtonInputDelegate );
		m_tutorialWindow.ShowWindow( true );
	}

	protected virtual InGameTutorialInfoWindow TutorialWindow( DestinationRoot destinationRoot )
	{
		return destinationRoot.m_beachTutorialWindow;
	}

	protected virtual Global.TutorialType TutorialType
	{
		get { return Global.TutorialType.DestinationBeach; }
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
		// Other events, taps on other objects, and taps that arrive after Exit has cleared the
		// window are all ignored, so a late call cannot change state again.
		if ( pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && m_tutorialWindow != null && pointerInfo.targetObj == m_tutorialWindow.m_continueButton )
		{
			AudioManager.Instance.PlayDefaultButtonClick();
			m_tutorialWindow.CloseWindow();

			ProfileManager.Instance.CurrentPlayerProfile.SetHasSeenTutorial( TutorialType, true );

			m_gameMode.GameStateController.ChangeState( "Intro" );
		}
	}
}
