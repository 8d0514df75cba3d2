using UnityEngine;

/// <summary>
/// Closing time: the closed sign is up and no one new comes in; once the last customer has left,
/// the end notifier shows, then the day's tally (which leads on to the flight tally).
/// </summary>
public class GameModeCareerState_GameOver : GameModeCareerState
{
	private enum SubState
	{
		WaitingForCustomersToLeave,
		ShowingEndNotifier,
		ShowingTallyScreen,
	}

	private GameModeCareerState_GameOver.SubState m_subState;

	public GameModeCareerState_GameOver(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		// The top bar puts the closed sign up by itself when the day ends. The clerk keeps serving
		// the customers still inside.
		CharacterManager.SpawnCustomers = false;

		m_subState = SubState.WaitingForCustomersToLeave;
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;

		switch (m_subState)
		{
			case SubState.WaitingForCustomersToLeave:
				// Customers left waiting can still cost the last life.
				if (inGameRoot.m_inGameTopInterfaceBar.NumLivesRemaining <= 0)
				{
					m_gameMode.GameStateController.ChangeState("Failed", null, null);
					break;
				}

				if (CharacterManager.NumActiveCustomers <= 0 &&
					((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject == null &&
					InterfaceManager.DoesWindowAlreadyHaveFocus == false)
				{
					m_subState = SubState.ShowingEndNotifier;

					CharacterManager.Player.ReadyToAcceptTasks = false;
					CharacterManager.Player.ClearTaskQueue();
					CharacterManager.Player.MotionController.ChangeState("Cheer", null, null);

					inGameRoot.m_inGameTopInterfaceBar.ShowClock(false);

					inGameRoot.m_gameEndNotifierWindow.ShowWindow(false);

					if (inGameRoot.m_tallyMusicTrack != null)
					{
						AudioManager.Instance.ChangeMusicTrack(inGameRoot.m_tallyMusicTrack, true);
					}
				}
				break;

			case SubState.ShowingEndNotifier:
				// Wait until the notifier has slid away and no window holds focus.
				if (inGameRoot.m_gameEndNotifierWindow.gameObject.active == false &&
					InterfaceManager.DoesWindowAlreadyHaveFocus == false)
				{
					// Advanced first so the tally opens once.
					m_subState = SubState.ShowingTallyScreen;

					inGameRoot.m_inGameTallyScreen.ShowWindow(true);
				}
				break;
		}
	}
}
