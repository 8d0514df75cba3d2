/*
 * Animates a door that opens while a moving character or employee is near and closes once none is.
 * Every 0.25 seconds Update scans the active characters, skipping pedestrians, and then the active
 * employees. One counts as near when it lies within m_triggerRadius on each axis and is following
 * a route. A four-state machine plays the open or close animation when the need changes, and it
 * waits for that clip to end before acting on the next change.
 */
using UnityEngine;

[AddComponentMenu("Props/Door")]
public class Door : Prop
{
	/// <summary>
	/// Half-width of a box around the door, checked separately on each axis rather than as a sphere
	/// distance.
	/// </summary>
	public float m_triggerRadius = 2000f;
	
	public AudioClip m_openAudioClip = null;
	public AudioClip m_closeAudioClip = null;
	
	private enum State
	{
		Closed,
		Opening,
		Open,
		Closing,
	}
	
	private State m_state;
	
	/// <summary>
	/// Time until the next scan; state changes are checked only when it runs out.
	/// </summary>
	private float m_checkForCharactersTimer;
	
	public override void Awake()
	{
		base.Awake();
		
		// Play-once wrap mode lets isPlaying turn false when a clip ends, which is what ends the
		// Opening and Closing states.
		animation[ "door_open" ].wrapMode = WrapMode.Once;
		animation[ "door_close" ].wrapMode = WrapMode.Once;
		
		m_state = State.Closed;
		
		m_checkForCharactersTimer = 0f;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_openAudioClip = null;
		m_closeAudioClip = null;
	}
	
	public void Update()
	{
		bool shouldOpen = false;
		
		m_checkForCharactersTimer -= Time.deltaTime;
		
		if( m_checkForCharactersTimer > 0f )
		{
			return;
		}
		
		// Between scans the whole update returns early, so the door reacts within about a quarter
		// second.
		m_checkForCharactersTimer = 0.25f;
		
		// Without a character manager the timer has already restarted, so the door waits another
		// 0.25 seconds.
		if( CharacterManager.HasInstance() == false )
		{
			return;
		}
		
		foreach( Character character in CharacterManager.ActiveCharacters )
		{
			Vector3 offset = transform.position - character.transform.position;
			
			// Pedestrians never open the door; the employee loop below has no such skip.
			if( character is Pedestrian )
			{
				continue;
			}
			
			if( Mathf.Abs( offset.x ) > m_triggerRadius )
			{
				continue;
			}
			
			if( Mathf.Abs( offset.y ) > m_triggerRadius )
			{
				continue;
			}
			
			if( Mathf.Abs( offset.z ) > m_triggerRadius )
			{
				continue;
			}
			
			// Characters standing still nearby do not count; only those following a route do.
			if( character.SteeringController.FollowRoute.IsOn == false )
			{
				continue;
			}
			
			shouldOpen = true;
		}
		
		// Employees are checked only if no character already needs the door open.
		if( shouldOpen == false )
		{
			foreach( Employee employee in CharacterManager.ActiveEmployees )
			{
				Vector3 offset = transform.position - employee.transform.position;

				if( Mathf.Abs( offset.x ) > m_triggerRadius )
				{
					continue;
				}
				
				if( Mathf.Abs( offset.y ) > m_triggerRadius )
				{
					continue;
				}
				
				if( Mathf.Abs( offset.z ) > m_triggerRadius )
				{
					continue;
				}
				
				if( employee.SteeringController.FollowRoute.IsOn == false )
				{
					continue;
				}
				
				shouldOpen = true;
			}
		}
		
		switch( m_state )
		{
			case State.Closed:
				if( shouldOpen )
				{
					m_state = State.Opening;
					gameObject.animation.Play( "door_open" );
					if( m_openAudioClip != null )
					{
						AudioManager.Instance.Play( m_openAudioClip, transform );
					}
				}
				break;
			
			// Waits for the open clip to finish even if nobody is near any more; the close can
			// start only at a later scan from Open.
			case State.Opening:
				if( gameObject.animation.isPlaying == false )
				{
					m_state = State.Open;
				}
				break;
			
			case State.Open:
				if( shouldOpen == false )
				{
					m_state = State.Closing;
					gameObject.animation.Play( "door_close" );
					if( m_closeAudioClip != null )
					{
						AudioManager.Instance.Play( m_closeAudioClip, transform );
					}
				}
				break;
			
			case State.Closing:
				if( gameObject.animation.isPlaying == false )
				{
					m_state = State.Closed;
				}
				break;
		}
	}
}
