using UnityEngine;

/// <summary>
/// The player walks in; play starts once the player arrives at its spot.
/// </summary>
public class GameModeDestinationFoodState_Intro : GameModeDestinationFoodState
{
	private Player m_player = null;

	public GameModeDestinationFoodState_Intro( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	~GameModeDestinationFoodState_Intro()
	{
		m_player = null;
	}

	public override void Enter( object param1, object param2 )
	{
		m_player = CharacterManager.Player;
		m_player.BrainController.ChangeState( "EnterAgency" );
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		if( m_player.ArrivedAtMoveToLocation() )
		{
			m_gameMode.GameStateController.ChangeState( "InGame" );
		}
	}
}
