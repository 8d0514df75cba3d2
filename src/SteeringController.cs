using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns one instance of each steering behaviour, keyed by type, and combines their weighted forces
/// into a single steering force each Update.
/// </summary>
public class SteeringController
{
	//--------------------------------------------------------------------------------------
	// enumerators
	//--------------------------------------------------------------------------------------
	public enum BehaviourType{
		FollowRoute = 0,
	}
	
	//--------------------------------------------------------------------------------------
	// constructors
	//--------------------------------------------------------------------------------------
	public SteeringController(Character character) {

		//create a steering controller for this character
		m_behaviours = new Dictionary<BehaviourType, SteeringBehaviour>();
          
		//add the different behaviours
		m_behaviour_FollowRoute = new SteeringBehaviour_FollowRoute(character);        
		// The dictionary allows one behaviour per BehaviourType; adding a second of the same type
		// throws.
		m_behaviours.Add(BehaviourType.FollowRoute, m_behaviour_FollowRoute); 
				
	}

	~SteeringController() {
 
		m_behaviours = null; //our behaviours are destroyed by character who owns them, just clear dictionary		
		m_behaviour_FollowRoute = null;
		
	}

	//--------------------------------------------------------------------------------------
	// functions
	//--------------------------------------------------------------------------------------
	public void Update(){
		
		//go through each active behaviour, and entrust it with updating AI stuff it needs to.
		foreach(KeyValuePair<BehaviourType, SteeringBehaviour> b in m_behaviours){
			if(!b.Value.IsOn){
				continue;
			}
			b.Value.Update();
		}
		
		//then calculate the final force that applies to this character.
		CalculateForce(ref m_steeringForce);
		
	}
	
	//--------------------------------------------------------------------------------------
	public void CalculateForce( ref Vector3 steeringForce )
	{
		Vector3 forceToCalc = Vector3.zero;
		// This resets the field, while accumulation writes to the ref argument. They are the same
		// variable only because Update passes m_steeringForce.
		m_steeringForce = Vector3.zero;
		
		//we need to cycle through each behaviour one at a time,
		foreach(KeyValuePair<BehaviourType, SteeringBehaviour> b in m_behaviours){
			//if it's active..
			if(!b.Value.IsOn){
				continue;
			}
			
			if(b.Value.CalculateForce(out forceToCalc)){
				
				// Weight scales the force before capping, so a weight of 0.5 on a unit seek asks
				// for only half of the budget.
				forceToCalc *= b.Value.Weight;
				//accumulate its force if we're successful.
				if(!AccumulateForce(ref steeringForce, forceToCalc)){
					//we're done, no more room for accumulation.
					break;
				}
				
			}
			
		}
		
	}
	
	//--------------------------------------------------------------------------------------
	// accumulate force, making sure we don't exceed the maximum possible attainable force
	private bool AccumulateForce(ref Vector3 accumulatedForce, Vector3 forceToAccumulate)
	{	
		//calculate maximum possible force that this character can apply.
		float maxForce = 1.0f;
		
		//get the accumulated force
		float accumulatedMagnitude = accumulatedForce.magnitude;
		
		//calculate the amount of force remaining
		float remainingForceMagnitude = maxForce - accumulatedMagnitude;
		
		// Once the total has already reached the cap, nothing further is added and accumulation
		// stops.
		if(remainingForceMagnitude <= 0.0f){ 
			
			//no good, we're maxed out if we're down here.
			return false;
			
		}
		
		float forceToAccumulateMagnitude = forceToAccumulate.magnitude;
		
		//if the force hasn't been totally accumulated...
		if(forceToAccumulateMagnitude < remainingForceMagnitude){
		
			//...accumulate it here...
			accumulatedForce += forceToAccumulate;
					
		}
		else
		{

			//...otherwise force to accumulate if it were totally accumulated would bring us over capacity,
			//so satisfy only the amount of force we need to max ourselves out
			
			//direction of the vector...
			Vector3 forceToAccumulateNormalized = forceToAccumulate / forceToAccumulateMagnitude;

			//but get it's magnitude at our remaining force magnitude
			Vector3 partialForce = forceToAccumulateNormalized * remainingForceMagnitude;
			
			//and accumulate the amount needed to max ourselves out.
			accumulatedForce += partialForce;
			
			//but we're maxed out!
			return false;
		
		}
		
		//we're not yet maxed out, continue accumulating.
		return true;
	}
	
	//--------------------------------------------------------------------------------------
	public void EnableBehaviour( BehaviourType behaviourType, bool value ){
		
		SteeringBehaviour behaviour;
		// Unknown types are ignored without error. Enabling FollowRoute this way skips Start, so
		// m_info may be unset.
		if(m_behaviours.TryGetValue( behaviourType, out behaviour)){
			
			behaviour.IsOn = value;
						
		}
		
	}

	//--------------------------------------------------------------------------------------
	// accessors
	//--------------------------------------------------------------------------------------
	public SteeringBehaviour_FollowRoute FollowRoute{
		get {
			return m_behaviour_FollowRoute;
		}
	}
	
	public Vector3 SteeringForce{
		get {
			return m_steeringForce;
		}
	 }	
	
	//--------------------------------------------------------------------------------------
	// attributes
	//--------------------------------------------------------------------------------------
	private Dictionary<BehaviourType, SteeringBehaviour>		m_behaviours; 
	
	// individual behaviours
	private SteeringBehaviour_FollowRoute						m_behaviour_FollowRoute;
	
	
	//--------------------------------------------------------------------------------------
	// private properties
	private Vector3					m_steeringForce;
}
