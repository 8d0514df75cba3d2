using UnityEngine;

/// <summary>
/// Every life is lost: the failed screen offers to retry or go back to the world map.
/// </summary>
public class GameModeDestinationFoodState_Failed : GameModeDestinationBeachState_Failed
{
	public GameModeDestinationFoodState_Failed( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}
}
