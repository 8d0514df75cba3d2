/*
 * Base class for steering behaviours: each one belongs to a character and caches that character's
 * steering controller. SteeringController polls every behaviour that is on for a force through
 * CalculateForce. Subclasses build that force with the Seek and Direction helpers. New behaviours
 * start off, with a weight of 1.
 */
using UnityEngine;

public abstract class SteeringBehaviour
{
	//--------------------------------------------------------------------------------------
	// constructors
	//--------------------------------------------------------------------------------------
	public SteeringBehaviour(Character character) {

		//create a steering controller for this behavour
		m_character = character;
		m_weight = 1.0f; // by default, the maximum influence
		m_isOn = false;  // by default inactive.
		m_steeringController = character.SteeringController;
		
	}

	~SteeringBehaviour() {

		//don't destroy character, which does the destruction for us.
		m_character = null; 
		m_steeringController = null; 
		
	}

	//--------------------------------------------------------------------------------------
	// functions
	//--------------------------------------------------------------------------------------
	virtual public void			Update(){}
	/// <summary>
	/// Return false to be skipped. On true, SteeringController scales the force by Weight before
	/// adding it to the total.
	/// </summary>
	public abstract bool		CalculateForce(out Vector3 force);
	
	//--------------------------------------------------------------------------------------
	protected bool 				Seek( out Vector3 force, Vector3 target, float forceStrength ){
		
		// Seek gives a unit vector toward the target, scaled by forceStrength. For example, a
		// character at (0,0,0) with target (3,4,0) and strength 1 gets (0.6,0.8,0). If the target
		// equals the position, Unity's Normalize leaves a zero vector.
		force = target - m_character.Position;
		force.Normalize();
		
		force = force * forceStrength;
		
		return true;
	
	}

	//--------------------------------------------------------------------------------------
	protected bool 				Direction( out Vector3 force, Vector3 direction ){
		
		// The parameter is a struct copy, so the caller's vector is not normalized.
		direction.Normalize();
		force = direction;
		
		return true;
	
	}
	
	//--------------------------------------------------------------------------------------
	// accessors
	//--------------------------------------------------------------------------------------

	public bool IsOn{		
		get { return m_isOn; }		
		set { m_isOn = value; }
	}

	/// <summary>
	/// SteeringController multiplies this behaviour's force by this value before accumulating it.
	/// </summary>
	public float Weight{		
		get { return m_weight; }		
		set { m_weight = value; }
	}
	
	//--------------------------------------------------------------------------------------
	// attributes
	//--------------------------------------------------------------------------------------
	protected Character 			m_character;
	protected SteeringController 	m_steeringController;
	protected float					m_weight;
	protected bool	        		m_isOn;	
}
