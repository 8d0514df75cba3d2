/*
 * Viewfinder station: its type is set after the base Awake, characters may not wait there before
 * being served, and showing its micro game is left entirely to Station.
 */
using UnityEngine;

public class ViewfinderStation : Station {

	// Use this for initialization
	public override void Awake ()
	{
		base.Awake();
		m_stationType = StationType.Viewfinder;
	}
	
	public override bool	CanWaitAtStationBeforePerformingService(Character character)
	{
		return false;
	}

	public override void	ShowMicroGame(BaseMicroGame baseMicroGame, Customer customer)
	{
		base.ShowMicroGame(baseMicroGame, customer);
	}
}
