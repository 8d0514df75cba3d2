/*
 * A Station that sets its type to Destination when it wakes.
 */
using UnityEngine;

public class DestinationStation : Station {
	
	public int m_numLikeDestinations = 1;
	public int m_numLikeFlightMeals = 1;
	
	public override void Awake() {
		
		base.Awake();
		
		m_stationType = StationType.Destination;		
	}
}
