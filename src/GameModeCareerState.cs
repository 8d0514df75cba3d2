using UnityEngine;

/// <summary>
/// Base for the career day's states; adds nothing to GameState.
/// </summary>
public abstract class GameModeCareerState : GameState
{
	public GameModeCareerState(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}
}
