using UnityEngine;

/// <summary>
/// Base for the shop's states; adds nothing to GameState.
/// </summary>
public abstract class GameModeShopState : GameState
{
	public GameModeShopState(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}
}
