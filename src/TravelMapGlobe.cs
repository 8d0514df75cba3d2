/*
 * Rotates the travel map globe to bring a chosen destination's pointer to the front. Next and
 * previous step through the available destinations, wrapping at both ends. Each selection fades
 * out the old pointer and fades in the new one. It then tells the travel map screen's top bar and
 * interface screen which destination is current.
 */
using UnityEngine;

public class TravelMapGlobe : Base
{	
	//list of possible locations we can select
	public TravelMapDestinationPointer[] m_destinationPointers;
	
	//list of nodes we can go to
	private Global.FlightDestinationType[] m_availableFlightDestination;
	
	//which location we're currently pointing to (represents our selection)
	private Global.FlightDestinationType m_currentFlightDestination;
	
	//current pointer which is highlighted
	private TravelMapDestinationPointer m_currentPointer;	
		
	//--------------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		m_availableFlightDestination = Global.GetAvailableFlightDestinationTypeArray();
		m_currentFlightDestination = Global.FlightDestinationType.None;
		m_currentPointer = null;
	}
	
	//--------------------------------------------------------------------------------------
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_destinationPointers = null;
		m_availableFlightDestination = null;
		m_currentPointer = null;
	}
	
	//--------------------------------------------------------------------------------------
	public void ScrollToDestination( Global.FlightDestinationType flightDestination, bool snap )
	{
		// Stopping running tweens lets a new rotation or snap replace one that is still in
		// progress.
		iTween.Stop(this.gameObject);
		TravelMapDestinationPointer pointerToSelect = null;
		foreach(TravelMapDestinationPointer pointer in m_destinationPointers){
			if(pointer.m_flightDestinationType == flightDestination){
				pointerToSelect = pointer;
				break;
			}
		}
		
		// A destination with no pointer changes nothing, including the current destination.
		if(pointerToSelect == null){
			return;
		}
		
		m_currentFlightDestination = flightDestination;
		Vector3 globeRot = pointerToSelect.m_globalAngle;
		
		// Snap sets the rotation at once. Otherwise the globe turns over one second, ignoring time
		// scale.
		if(snap){
			this.transform.rotation = Quaternion.Euler(globeRot);	
		} else {
			iTween.RotateTo(this.gameObject, iTween.Hash(	"x", globeRot.x, 
															"y", globeRot.y, 
															"z", globeRot.z, 
															"time", 1.0f,
															"easetype", iTween.EaseType.easeInOutCubic,
															"ignoretimescale", true ));
		}
		
		//highlight the current node we're hovering on
		if(m_currentPointer != null){
			// When the same pointer is chosen again, this fade-out is undone by Show(true), which
			// stops tweens first.
			m_currentPointer.Show(false);
		}
		
		m_currentPointer = pointerToSelect;
		
		if(m_currentPointer != null){
			m_currentPointer.Show(true);
			
		}
	
		//update rest of scene, fading in/out the header with the selected destination
		TravelMapScreen travelMapScreen = (TravelMapScreen)ScreenManager.Instance.CurrentScreen;
		travelMapScreen.TravelMapRoot.m_travelMapTopInterfaceBar.ShowHeader(m_currentFlightDestination, snap);
		travelMapScreen.TravelMapRoot.m_travelMapInterfaceScreen.ShowFlightStatus(m_currentFlightDestination, snap);
	}
	
	//--------------------------------------------------------------------------------------
	public void ScrollToPreviousDestination( bool snap )
	{
		// If the current destination is not in the list, for example None at start, the index
		// stays 0. So previous gives the last entry and next gives the second.
		int currentIndex = 0;
		for(int i = 0; i < m_availableFlightDestination.Length; i++){
			if(m_availableFlightDestination[i] == m_currentFlightDestination){
				currentIndex = i;
				break;
			}
		}
		
		int prevIndex = currentIndex-1;
		
		// Wraps backward: with 3 destinations, index 0 moves to 2. The list must not be empty.
		if(prevIndex < 0){
			prevIndex = m_availableFlightDestination.Length-1;		
		}
		ScrollToDestination(m_availableFlightDestination[prevIndex], snap);
	}

	//--------------------------------------------------------------------------------------
	public void ScrollToNextDestination( bool snap )
	{
		int currentIndex = 0;
		for(int i = 0; i < m_availableFlightDestination.Length; i++){
			if(m_availableFlightDestination[i] == m_currentFlightDestination){
				currentIndex = i;
				break;
			}
		}
		
		int nextIndex = currentIndex+1;
		
		// Wraps forward: with 3 destinations, index 2 moves to 0.
		if(nextIndex > m_availableFlightDestination.Length-1){
			nextIndex = 0;		
		}
		ScrollToDestination(m_availableFlightDestination[nextIndex], snap);
	}
	
	//--------------------------------------------------------------------------------------
	public Global.FlightDestinationType CurrentFlightDestination{
		get{ return m_currentFlightDestination; }
	}
}
