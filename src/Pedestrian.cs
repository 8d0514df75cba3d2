using UnityEngine;

/// <summary>
/// A character that walks the scene path tagged PedestrianPath past the agency.
/// </summary>
public class Pedestrian : Character
{
	////////////////////////////////////////
	// Non-serialized variables
	//
    public PedestrianBrainState_WalkPastAgency m_brainStateWalkPastAgency;


	////////////////////////////////////////
	// Unity functions
	//
	public override void Awake()
	{
		base.Awake();
	
		m_characterType = CharacterType.Pedestrian;

        // The brain state must be created before SpawnedIn changes to it by name.
        m_brainStateWalkPastAgency = new PedestrianBrainState_WalkPastAgency( "WalkPastAgency", m_brainController );

		// Set the path.
		m_path = GameObject.FindWithTag( "PedestrianPath" ).GetComponent<Path>();
	}
	public override void OnDestroy() {
		base.OnDestroy();
        m_brainStateWalkPastAgency = null;
	}


	////////////////////////////////////////
	// Public methods
	//
	public override void SpawnedIn()
	{
		// Set the motion state to idle and start walking past the agency.
		m_motionController.ChangeState( "Idle" );
		// The name must match the one given to the brain state in Awake.
		m_brainController.ChangeState( "WalkPastAgency" );
	}

} // public class Pedestrian
