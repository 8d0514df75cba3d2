using UnityEngine;

/// <summary>
/// The tutorial window that explains the food destination, then the intro.
/// </summary>
public class GameModeDestinationFoodState_FoodTutorial : GameModeDestinationBeachState_BeachTutorial
{
	public GameModeDestinationFoodState_FoodTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	protected override InGameTutorialInfoWindow TutorialWindow( DestinationRoot destinationRoot )
	{
		return destinationRoot.m_foodTutorialWindow;
	}

	protected override Global.TutorialType TutorialType
	{
		get { return Global.TutorialType.DestinationFood; }
	}
}
