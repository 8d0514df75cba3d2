/*
 * Tags the station as a Photograph station on wake and never lets a character wait there before
 * being served; micro-game display goes straight to the base station.
 */
using UnityEngine;

public class PhotographStation : Station
{
	////////////////////////////////////////
	// Unity functions
	//
	public override void Awake() {
		base.Awake();
		m_stationType = StationType.Photograph;
	}


	////////////////////////////////////////
	// Public methods
	//
    public override bool CanWaitAtStationBeforePerformingService( Character character ) {
        return false;
    }

    public override void ShowMicroGame( BaseMicroGame baseMicroGame, Customer customer ) {
        base.ShowMicroGame( baseMicroGame, customer );
    }

} // public class PhotographStation
