/*
 * Runs the end of a career tutorial game. On entry it stops the player from taking tasks and shows
 * the end notifier window. Update then waits until that window has closed and no window holds
 * focus before it opens the in-game tally screen. A private sub-state makes sure the tally screen
 * is opened only once.
 */
using UnityEngine;

public class GameModeCareerTutorialState_GameOver : GameModeCareerTutorialState
{
	private enum SubState 
	{
		ShowingEndNotifier,		
		ShowingTallyScreen,
		Finished
	}
	
	// Sub state variables
	private GameModeCareerTutorialState_GameOver.SubState m_subState;

	// Game state variables
	private NotifierWindow m_endNotifierWindow;

	// Constructors
	public GameModeCareerTutorialState_GameOver(string name, GameStateController gameStateController) 
		: base(name, gameStateController)
	{
	}

	// State Functions
	public override void Enter(object param1, object param2)
	{
		CharacterManager.Player.ReadyToAcceptTasks = false;
		CharacterManager.Player.ClearTaskQueue();

		InGameRoot root = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;

		if (root != null)
		{	
			m_endNotifierWindow = root.m_gameEndNotifierWindow;
			m_endNotifierWindow.ShowWindow(false);
		}
		
		m_subState = SubState.ShowingEndNotifier;
	}

	public override void Exit()
	{
	}
	
	public override void Update()
	{
		// Only ShowingEndNotifier has work to do here. Once the sub-state has moved on, later
		// Updates fall through the switch and do nothing.
		switch (m_subState)
		{
			case SubState.ShowingEndNotifier:
				if (m_endNotifierWindow.gameObject.active == false &&
					InterfaceManager.DoesWindowAlreadyHaveFocus == false )
				{
					m_subState = SubState.ShowingTallyScreen;
					
					InGameRoot root = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
					root.m_inGameTallyScreen.ShowWindow(true);
				}
				
				break;
		}
	}
}
