/*
 * Opens the career tutorial by sending the player's brain into its EnterAgency state. Each Update
 * checks whether the player has arrived at their move-to location, and if so switches the game to
 * the InGame state.
 */
using UnityEngine;

public class GameModeCareerTutorialState_Intro : GameModeCareerTutorialState
{
	private Player m_player;

	public GameModeCareerTutorialState_Intro(string name, GameStateController gameStateController) 
		: base(name, gameStateController)
	{
	}
	
	~GameModeCareerTutorialState_Intro()
	{
		m_player = null;
	}

	public override void Enter(object param1, object param2)
	{
		m_player = CharacterManager.Player;
		m_player.BrainController.ChangeState("EnterAgency", null, null);
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		if (m_player.ArrivedAtMoveToLocation() == true)
		{
			m_gameMode.GameStateController.ChangeState("InGame", null, null);
		}
	}
}
