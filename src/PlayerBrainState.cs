/*
 * Base for player brain states; caches the controller's character, cast to Player, for subclasses.
 */
using UnityEngine;

public abstract class PlayerBrainState : BrainState
{
	protected Player m_player;
	public PlayerBrainState(string name, BrainController brainController): base(name, brainController)
	{
		m_player = (Player)brainController.Character;
    }

	~PlayerBrainState()
	{	
		m_player = null;
	}
}
