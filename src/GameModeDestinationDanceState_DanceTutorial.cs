using UnityEngine;

/// <summary>
/// The tutorial window that explains the dance destination, then the intro.
/// </summary>
public class GameModeDestinationDanceState_DanceTutorial : GameModeDestinationBeachState_BeachTutorial
{
	public GameModeDestinationDanceState_DanceTutorial( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	protected override InGameTutorialInfoWindow TutorialWindow( DestinationRoot destinationRoot )
	{
		return destinationRoot.m_danceTutorialWindow;
	}

	protected override Global.TutorialType TutorialType
	{
		get { return Global.TutorialType.DestinationDance; }
	}
}
