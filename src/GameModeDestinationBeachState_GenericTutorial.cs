/*
 * A game state that shows the generic destination tutorial window and picks the next state once
 * its continue button is tapped. Enter takes the window from the current DestinationScreen's root,
 * routes the button's input to ButtonInputDelegate and shows it. Exit drops the reference, so
 * later input is ignored. On the tap, the generic tutorial is marked seen, and the state moves to
 * the current destination's own tutorial if that one is unseen, or else to "Intro".
 */
using UnityEngine;

/// <summary>
/// Shows the tutorial window that explains every destination, then the current destination's
/// own tutorial (if not seen yet) or the intro.
/// </summary>
public class GameModeDestinationBeachState_GenericTutorial : GameModeDestinationBeachState
{
	private InGameTutorialInfoWindow m_tutorialWindow = null;

	public GameModeDestinationBeachState_GenericTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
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

			// The destination's own tutorial follows unless it has been seen already; sightseeing
			// has none.
			string nextState = "Intro";
			// Example: at the Food destination with DestinationFood unseen, the Beach test fails
			// on the destination and the Food test sets "FoodTutorial". Any destination other than
			// Beach, Food or Dance falls through to "Intro".
			if ( Game.CurrentDestination == Global.DestinationType.Beach && !profile.GetHasSeenTutorial( Global.TutorialType.DestinationBeach ) )
			{
				nextState = "BeachTutorial";
			}
			else if ( Game.CurrentDestination == Global.DestinationType.Food && !profile.GetHasSeenTutorial( Global.TutorialType.DestinationFood ) )
			{
				nextState = "FoodTutorial";
			}
			else if ( Game.CurrentDestination == Global.DestinationType.Dance && !profile.GetHasSeenTutorial( Global.TutorialType.DestinationDance ) )
			{
				nextState = "DanceTutorial";
			}
			m_gameMode.GameStateController.ChangeState( nextState );
		}
	}
}
