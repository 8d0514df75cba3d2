using UnityEngine;

/// <summary>
/// Every life is lost: the day stops and the failed screen offers a retry or the world map.
/// </summary>
public class GameModeCareerState_Failed : GameModeCareerState
{
	private bool m_failedScreenShown;

	public GameModeCareerState_Failed(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		CharacterManager.SpawnCustomers = false;
		DayManager.ClockCountdownEnabled = false;

		CharacterManager.Player.ReadyToAcceptTasks = false;
		CharacterManager.Player.ClearTaskQueue();

		m_failedScreenShown = false;
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		// Waits for a micro-game or other window still open to close first.
		if (m_failedScreenShown == false && InterfaceManager.DoesWindowAlreadyHaveFocus == false)
		{
			m_failedScreenShown = true;

			InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
			inGameRoot.m_inGameFailedScreen.ShowWindow(true);
		}
	}
}
