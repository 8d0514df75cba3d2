/*
 * Starts a beach round. Enter keeps the player and puts its brain in the EnterAgency state. Each
 * Update then switches the controller to InGame once the player reports it has arrived at its move
 * location.
 */
using UnityEngine;

public class GameModeDestinationBeachState_Intro : GameModeDestinationBeachState
{
	private Player m_player = null;

	public GameModeDestinationBeachState_Intro( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	~GameModeDestinationBeachState_Intro()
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
