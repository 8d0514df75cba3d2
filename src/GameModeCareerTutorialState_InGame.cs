/// <summary>
/// Starts the career tutorial's scripted flow. On entry it casts the current screen to an
/// InGameTutorialScreen and tells that screen's career tutorial game mode to begin at the start
/// dialog.
/// </summary>
public class GameModeCareerTutorialState_InGame : GameModeCareerTutorialState
{
	public GameModeCareerTutorialState_InGame(string name, GameStateController gameStateController) 
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		InGameTutorialScreen screen = (InGameTutorialScreen)ScreenManager.Instance.CurrentScreen;
		GameModeCareerTutorial gameMode = (GameModeCareerTutorial)screen.GameMode;

		gameMode.StartTutorialState(GameModeCareerTutorial.TutorialState.ShowStartDialog);
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
	}
}
