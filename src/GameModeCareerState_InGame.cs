using UnityEngine;

/// <summary>
/// The working day: the clock runs and customers arrive until closing time; losing every life
/// fails the day.
/// </summary>
public class GameModeCareerState_InGame : GameModeCareerState
{
	public GameModeCareerState_InGame(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
		inGameRoot.m_gameStartNotifierWindow.ShowWindow(false);
		inGameRoot.m_inGameTopInterfaceBar.ShowClock(true);

		CharacterManager.Player.ReadyToAcceptTasks = true;
		CharacterManager.Player.MotionController.ChangeState("Cheer", null, null);

		DayManager.ClockCountdownEnabled = true;
		// CharacterManager spawns customers on its own timer while this is on.
		CharacterManager.SpawnCustomers = true;
	}

	public override void Exit()
	{
		CharacterManager.SpawnCustomers = false;
	}

	public override void Update()
	{
		InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;

		// Failed takes priority over closing time.
		if (inGameRoot.m_inGameTopInterfaceBar.NumLivesRemaining <= 0)
		{
			m_gameMode.GameStateController.ChangeState("Failed", null, null);
		}
		else if (DayManager.EndOfDay)
		{
			m_gameMode.GameStateController.ChangeState("GameOver", null, null);
		}
	}
}
