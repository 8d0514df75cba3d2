using UnityEngine;

public class PlanningStation : Station
{
	////////////////////////////////////////
	// Unity functions
	//
	public override void Awake() {
		base.Awake();
		// Only sets the station type; all other behavior comes from Station.
		m_stationType = StationType.Planning;
	}

} // public class PlanningStation
