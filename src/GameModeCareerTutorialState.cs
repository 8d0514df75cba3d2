/*
 * Common base that the career tutorial's game states derive from.
 */
using UnityEngine;

public abstract class GameModeCareerTutorialState : GameState
{
	public GameModeCareerTutorialState(string name, GameStateController gameStateController) 
		: base(name, gameStateController)
	{
	}
}
