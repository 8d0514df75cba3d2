using UnityEngine;

/// <summary>
/// Steers a character along a Route by seeking a point a little ahead of its current distance along
/// the route, and snaps it to the end once it is within m_closeEnoughDistance.
/// </summary>
public class SteeringBehaviour_FollowRoute : SteeringBehaviour
{
	//--------------------------------------------------------------------------------------
	// structs
	//--------------------------------------------------------------------------------------
	public class Info
	{
		//----------------------------------------------------------------------------------
		public Info(){}

		~Info(){

			//don't destroy route, just make sure we are no longer referencing it.
			m_route = null;

		}

		//will follow this route until we reach closeEnoughDistance, projecting the distance
		//using the prediction time.
		public Route				m_route;
		/// <summary>
		/// Compared squared against squared distances, so it must be in world units, not already
		/// squared.
		/// </summary>
		public float				m_closeEnoughDistance;
		/// <summary>
		/// Seconds of look-ahead. For example 0.5 s at walk speed 4 puts the seek target 2 units
		/// further along the route.
		/// </summary>
		public float				m_predictionTime;
	}

	//--------------------------------------------------------------------------------------
	// constructors
	//--------------------------------------------------------------------------------------
	public SteeringBehaviour_FollowRoute(Character character) : base(character){
		m_lengthAlongRoute = 0.0f;
	}

	~SteeringBehaviour_FollowRoute() {
		
		m_info = null; //don't destroy, just dereference
		
	}

	//--------------------------------------------------------------------------------------
	// functions
	//--------------------------------------------------------------------------------------
	public void Start( Info info ){
		
		// The Info object is kept by reference, and Stop clears its m_route, so the caller's Info
		// no longer holds a route after the walk ends.
		m_info 					= info;
		m_lengthAlongRoute		= 0.0f;
		// Seeding the target with the current position means GetSeekTarget gives a sensible point
		// before the first CalculateForce.
		m_seekTarget 			= m_character.Position;
		
		m_isOn 					= true;
	}
	
	//--------------------------------------------------------------------------------------
	public void Stop(){
		
		// m_info must already be set by Start; calling Stop before any Start dereferences a null
		// m_info.
		m_info.m_route 			= null;
		m_lengthAlongRoute		= 0.0f;
		m_isOn 					= false;
				
	}
		
	//--------------------------------------------------------------------------------------
	// The 'Abstract' function inherited from the steering behaviour class,
	// If the steering behaviour contributes toward the final steering forces, we calculate 
	// that here, and store it in out force, and return true.
	// If something goes wrong, whether its not on, has no data it needs etc, we 
	// fail by returning false. The steering controller which polls every behaviour 
	// will ignore any that return false, and only use those that successfully return force.
	override public bool CalculateForce(out Vector3 force)
	{
		force = Vector3.zero;
				
		// m_info itself is never checked, so this behaviour must only be switched on through Start
		// and never through IsOn alone.
		if(m_info.m_route == null){
			//ideally we wouldn't have been turned on if this hadn't been set upon Start!
			Stop();
			return false;
		}
		
		if(m_info.m_route.Points.Count < 1){
			Stop();
			return false;
		}
				
		Vector3 endPosition = Vector3.zero;
		// GetEndPosition returns false while the behaviour is off, so it is only valid here
		// because the checks above keep m_isOn true.
		GetEndPosition(out endPosition);
		
		// Recomputed from the live position every frame, so the character can be pushed off the
		// route and still rejoin it at the nearest distance.
		m_lengthAlongRoute = m_info.m_route.GetDistanceAlongRouteFromPosition(m_character.Position);
		
		//How far along the route are we?
		//find the squared distance, so we don't have to use the slower sqrt
		//function on getting the magnitude. For squared numbers, use squared distances!
		float squaredDistanceFromEnd = GetSquaredDistanceFromEnd();
		
		// Example: with a close-enough distance of 0.5, the walk finishes once the larger of the
		// two squared distances drops below 0.25.
		if(squaredDistanceFromEnd < m_info.m_closeEnoughDistance * m_info.m_closeEnoughDistance){

			//we're done, find our seek target so it bounces around where we are.			
			m_seekTarget = endPosition;
			
			//manually set the characters position to our end point
			m_character.transform.position = endPosition;
			
			//stop this algorithm
			Stop();
			
			//fail, forget about pathfinding since we're done.
			return false;
		
		}
		
		//so we're heading to end, project our current position out use our prediction time and current
		//movement speed to where we should head to.
		float lengthAheadToGo = m_info.m_predictionTime * m_character.m_walkSpeed;
		
		//project out our seek target based on our character's prediction.
		m_info.m_route.GetPositionFromDistanceAlongRoute( m_lengthAlongRoute + lengthAheadToGo, out m_seekTarget );
		
		//seek to the seek target...
		return Seek( out force, m_seekTarget, 1.0f );		
	}

	//--------------------------------------------------------------------------------------
	public bool GetEndPosition( out Vector3 endPosition )
	{
		endPosition = Vector3.zero;
		if(!m_isOn){
			return false;
		}
		
		if(m_info.m_route == null){
			return false;
		}
		
		return ( m_info.m_route.GetEndPosition( out endPosition ) );
		
	}

	//--------------------------------------------------------------------------------------
	public bool GetSeekTarget( out Vector3 seekTarget )
	{
		seekTarget = Vector3.zero;
		if(!m_isOn){
			return false;
		}
		
		if(m_info.m_route == null){
			return false;
		}
		
		seekTarget = m_seekTarget;
		
		return true;
	}

	//--------------------------------------------------------------------------------------
	public float GetSquaredDistanceFromEnd()
	{
		// Returning 0 while off or without a route reads as "at the end", so callers cannot tell
		// an idle behaviour from a finished one.
		if(!m_isOn){
			return 0.0f;
		}
		
		if(m_info.m_route == null){
			return 0.0f;
		}
		
		//How far along the route are we?
		//find the squared distance, so we don't have to use the slower sqrt
		//function on getting the magnitude. For squared numbers, use squared distances!
		Vector3 endPosition = Vector3.zero;
		m_info.m_route.GetEndPosition(out endPosition);
		float squaredDistanceFromEnd = (m_character.Position - endPosition).sqrMagnitude;
		
		//if we're snapped to the route, we'll actually be out of range, so use the 
		//distance along the route too, and it:
		float altDistance = m_info.m_route.Length - m_lengthAlongRoute;
		altDistance *= altDistance;
		
		//figure out which is greater, and return the larger of the two
		float distanceToReturn;
		// Taking the larger value means both the straight-line gap and the gap measured along the
		// route must be small before the walk counts as done.
		if( altDistance > squaredDistanceFromEnd ){
			distanceToReturn = altDistance;
		} else {
			distanceToReturn = squaredDistanceFromEnd;
		}
		
		return distanceToReturn;
		
	}
	
	//--------------------------------------------------------------------------------------
	// attributes
	//--------------------------------------------------------------------------------------
	private Info				m_info;
	private Vector3				m_seekTarget;
	private float				m_lengthAlongRoute;
}
