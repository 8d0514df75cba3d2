/*
 * Waiting station whose type is set after the base Awake; every character except the Player may
 * move to it.
 */
using UnityEngine;

public class WaitingStation : Station {

	// Use this for initialization
	public override void Awake ()
	{
		base.Awake();
		m_stationType = StationType.Waiting;
	}
	
	public override bool	CanCharacterMoveToThisStation(Character character)
	{
		if (character is Player)
		{
			return false;
		}
		return true;
	}
}
