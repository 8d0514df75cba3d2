/*
 * Drives a 2D sprite character. Each of up to four facing prefabs becomes a child object, and only
 * the child for the current facing is kept active. Motion types become named animations on that
 * child's PackedSprite. Each frame, Update ticks the motion, brain and steering controllers in
 * that order. MoveTo asks the route planner for a route and hands it to the steering controller's
 * route-following behaviour. PickUpItem, DropItem and DropAllItems set the cached facing and
 * motion to None and then re-apply the saved values, so the active sprite and the carried items'
 * visibility and positions are refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Subclasses must implement SpawnedIn. They can override GetAnimationNamePostfix to make
/// ChangeMotion play differently named animations.
/// </summary>
public abstract class Character : Prop
{
	/// <summary>
	/// Exposed through Type. This class only initialises m_characterType to None and never changes
	/// it.
	/// </summary>
	public enum CharacterType
	{
		None,
		Player,
		Customer,
		Pedestrian,
		Employee
	}

    /// <summary>
    /// None is the state after ObjectPoolReset. PickUpItem and the drop methods also use it briefly
    /// so that ChangeDirection does not return early.
    /// </summary>
    public enum DirectionType
    {
        None,
        Left,
        Right,
        Front,
        Back,
    }

    /// <summary>
    /// ChangeMotion has a case for every value. None and DraggedStart both start stand_idle and
    /// pause it at once.
    /// </summary>
    public enum MotionType
    {
        None,
        StandIdle,
        Walk,
        SitStart,
        SitIdle,
        SitEnd,
        DraggedStart,
		WorkStart,
		WorkIdle,
		WorkEnd,
		Viewfinder,
		Lie,
		CrouchStart,
		CrouchIdle,
		CrouchEnd,
		Dance,
		Cheer,
        StandAction01,
        StandAction02,
        SitAction01,
        SitAction02,
        LieAction01,
        Eat,
    }
    
    #region members

    #region public
    
    /// <summary>
    /// Each prefab is optional. Awake instantiates one child per assigned prefab.
    /// </summary>
    public GameObject m_backPrefab;
    
    public GameObject m_frontPrefab;

    public GameObject m_leftPrefab;

    public GameObject m_rightPrefab;
    
    #endregion

    #region private

    /// <summary>
    /// Child instances created in Awake and destroyed in OnDestroy. Only one is active after
    /// ChangeDirection.
    /// </summary>
    private GameObject  m_backObject;
    
    private GameObject  m_frontObject;
    
    private GameObject  m_leftObject;
    
    private GameObject  m_rightObject;
    
	/// <summary>
	/// The active child chosen by ChangeDirection, or null until ChangeDirection first runs.
	/// </summary>
	private GameObject  m_currentDirectionObject;

    /// <summary>
    /// ChangeDirection returns early when asked for this value, so it must be set to None to force
    /// a refresh.
    /// </summary>
    private DirectionType m_currentDirectionType;

    /// <summary>
    /// Cached motion. ChangeMotion returns early when asked for this value and also checks it
    /// before allowing idle actions.
    /// </summary>
    private MotionType m_currentMotionType;

    /// <summary>
    /// The PackedSprite components fetched from the matching child objects in Awake.
    /// </summary>
    private PackedSprite m_frontSprite;

    private PackedSprite m_backSprite;

    private PackedSprite m_leftSprite;

    private PackedSprite m_rightSprite;

    /// <summary>
    /// Receives PlayAnim from ChangeMotion and pause or unpause from OnPause and OnResume. Null
    /// until a facing is chosen.
    /// </summary>
    private PackedSprite m_currentDirectionSprite;

    #endregion

    #region protected

    /// <summary>
    /// Each controller is constructed in Awake with this character and ticked by Update.
    /// </summary>
    protected MotionController                      m_motionController = null;
    protected BrainController                       m_brainController = null;
    protected RoutePlanner                          m_routePlanner = null;
    protected SteeringController                    m_steeringController = null; 
    protected Route                                 m_route = null;
	/// <summary>
	/// Passed unchanged to FindRouteFromTo and exposed through Path. This class only clears it in
	/// OnDestroy.
	/// </summary>
	protected Path									m_path = null;
    /// <summary>
    /// A single Info object that every successful MoveTo overwrites and passes to the follow-route
    /// behaviour again.
    /// </summary>
    protected SteeringBehaviour_FollowRoute.Info    m_routeFollowInfo = null;
    protected CharacterType							m_characterType = CharacterType.None;
    public float m_walkSpeed = 200f;
    public Collider m_mouseOverCollider;
    public Collider m_mouseDragReleaseCollider;

    /// <summary>
    /// Motion states created in Awake. All of them share the same motion controller.
    /// </summary>
    protected CharacterMotionState_Idle							m_motionStateIdle = null;
    protected CharacterMotionState_Walk							m_motionStateWalk = null;
    protected CharacterMotionState_SitDown						m_motionStateSitDown = null;
    protected CharacterMotionState_BeingDragged					m_motionStateBeingDragged = null;
	protected CharacterMotionState_TurnFrontToBack				m_motionStateTurnFrontToBack = null;
	protected CharacterMotionState_TurnBackToFront				m_motionStateTurnBackToFront = null;
	protected CharacterMotionState_Cheer						m_motionStateCheer = null;

    public float m_minStandActionTime = 3f;
    public float m_maxStandActionTime = 5f;
    public float m_minSitActionTime = 3f;
    public float m_maxSitActionTime = 5f;
    public int m_numStandActions = 1;
    public int m_numSitActions = 2;
    /// <summary>
    /// Set to true in Awake and ObjectPoolReset. Outside code changes it through
    /// IdleActionsEnabled.
    /// </summary>
    protected bool m_idleActionsEnabled = true;

    /// <summary>
    /// PickUpItem keeps this at two items at most. An item's list index decides which side of the
    /// character it sits on.
    /// </summary>
    protected List<GameObject> m_itemsBeingCarried = null;

    #endregion

    #endregion

	/// <summary>
	/// Builds the facing children, the controllers and the motion states. The list of carried items
	/// must exist before ChangeMotion runs, because ChangeMotion calls
	/// CalculateCarriedItemsPositions.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
        m_currentDirectionObject = null;

        // start with idle actions enabled
        m_idleActionsEnabled = true;

        // by default character isn't carrying anything
        m_itemsBeingCarried = new List<GameObject>();

        // Every child is re-parented to this transform and given a unit scale, so sizes follow the
        // character's own scale.
        if (m_backPrefab)
        {
            m_backObject = (GameObject)Instantiate(m_backPrefab);
            m_backObject.transform.parent = transform;
            m_backObject.transform.localScale = Vector3.one;
            m_backSprite = m_backObject.gameObject.GetComponent<PackedSprite>();
        }
        if (m_frontPrefab)
        {
            m_frontObject = (GameObject)Instantiate(m_frontPrefab);
            m_frontObject.transform.parent = transform;
            m_frontObject.transform.localScale = Vector3.one;
            m_frontSprite = m_frontObject.gameObject.GetComponent<PackedSprite>();
        }
        if (m_leftPrefab)
        {          
            m_leftObject = (GameObject)Instantiate(m_leftPrefab);
            m_leftObject.transform.parent = transform;
            // An x scale of -1 mirrors the left prefab horizontally, so the left view is drawn as
            // a flipped image.
            m_leftObject.transform.localScale = new Vector3(-1, 1, 1);
            m_leftSprite = m_leftObject.gameObject.GetComponent<PackedSprite>();
        }
        if (m_rightPrefab)
        {
            m_rightObject = (GameObject)Instantiate(m_rightPrefab);
            m_rightObject.transform.parent = transform;
            m_rightObject.transform.localScale = Vector3.one;
            m_rightSprite = m_rightObject.gameObject.GetComponent<PackedSprite>();
        }

        m_motionController = new MotionController(this);
        m_brainController = new BrainController(this);
        m_steeringController = new SteeringController(this);
        m_routePlanner = new RoutePlanner(this);
        m_route = null;
        m_routeFollowInfo = new SteeringBehaviour_FollowRoute.Info();

        // The string passed to each state is its name. All the states drive the same motion
        // controller.
        m_motionStateIdle = new CharacterMotionState_Idle("Idle", m_motionController);
        m_motionStateWalk = new CharacterMotionState_Walk("Walk", m_motionController);
        m_motionStateSitDown = new CharacterMotionState_SitDown("SitDown", m_motionController);
        m_motionStateBeingDragged = new CharacterMotionState_BeingDragged("BeingDragged", m_motionController);
		m_motionStateTurnFrontToBack = new CharacterMotionState_TurnFrontToBack("TurnFrontToBack", m_motionController);
		m_motionStateTurnBackToFront = new CharacterMotionState_TurnBackToFront("TurnBackToFront", m_motionController);
		m_motionStateCheer = new CharacterMotionState_Cheer("Cheer", m_motionController);
	}

    /// <summary>
    /// Destroys the four facing children this character created and clears its references. Carried
    /// items are not destroyed here.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

		m_backPrefab = null;
        m_frontPrefab = null;
        m_leftPrefab = null;
        m_rightPrefab = null;
        m_currentDirectionObject = null;

        m_backSprite = null;
        m_frontSprite = null;
        m_leftSprite = null;
        m_rightSprite = null;
        m_currentDirectionSprite = null;

        if (m_backObject != null)
        {
            GameObject.Destroy(m_backObject.gameObject);
            m_backObject = null;
        }
        if (m_frontObject != null)
        {
            GameObject.Destroy(m_frontObject.gameObject);
            m_frontObject = null;
        }
        if (m_leftObject != null)
        {
            GameObject.Destroy(m_leftObject.gameObject);
            m_leftObject = null;
        }
        if (m_rightObject != null)
        {
            GameObject.Destroy(m_rightObject.gameObject);
            m_rightObject = null;
        }

        m_motionController = null;
        m_brainController = null;
        m_steeringController = null;
        m_routePlanner = null;
        m_route = null;
        m_routeFollowInfo = null;
        m_path = null;

        m_motionStateIdle = null;
        m_motionStateWalk = null;
        m_motionStateSitDown = null;
        m_motionStateBeingDragged = null;
		m_motionStateTurnFrontToBack = null;
		m_motionStateTurnBackToFront = null;
		m_motionStateCheer = null;

        m_mouseOverCollider = null;
        m_mouseDragReleaseCollider = null;

        m_itemsBeingCarried = null;
    }

    public override void Start()
    {
        base.Start();
        
        // Clears the route again at Start, so a character begins with no route.
        m_route = null;
    }

	/// <summary>
	/// Setting facing and motion to None means the next ChangeDirection and ChangeMotion calls
	/// always take effect, even with the values the character had before it was pooled.
	/// </summary>
	public virtual void ObjectPoolReset()
	{
		m_route = null;
		m_currentDirectionType = DirectionType.None;
		m_currentMotionType = MotionType.None;
        // start with idle actions enabled
        m_idleActionsEnabled = true;
	}

    /// <summary>
    /// The order is fixed each frame: motion, then brain, then steering.
    /// </summary>
    public virtual void Update()
    {
        m_motionController.Update();
        m_brainController.Update();
        m_steeringController.Update();
    }

	public abstract void SpawnedIn();

    /// <summary>
    /// Rounds the target to whole units before planning. Mathf.RoundToInt rounds halves to even, so
    /// (10.6, 2.5, -3.4) becomes (11, 2, -3).
    /// </summary>
    public bool MoveTo(Vector3 moveToPosition)
    {
        Vector3 pos = moveToPosition;
        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);
        pos.z = Mathf.RoundToInt(pos.z);

        // On success, the route is stored and following starts with a 5-unit arrival distance and
        // 0.25 s prediction time. On failure, the method returns false and steering is left
        // untouched.
        if (m_routePlanner.FindRouteFromTo(transform.position, pos, m_path, out m_route))
        {
            m_routeFollowInfo.m_route = m_route;
            m_routeFollowInfo.m_closeEnoughDistance = 5f;
            m_routeFollowInfo.m_predictionTime = 0.25f;
            m_steeringController.FollowRoute.Start(m_routeFollowInfo);
            return true;
        }
        return false;
    }

    public void StopMoveTo()
    {
        // Uses the SteeringController property, which returns the same object as
        // m_steeringController.
        SteeringController.FollowRoute.Stop();
    }

    /// <summary>
    /// Reports true whenever route following is off. That includes never having started, a failed
    /// MoveTo, or a StopMoveTo call, not only reaching the target.
    /// </summary>
    public bool ArrivedAtMoveToLocation()
    {
        if (SteeringController.FollowRoute.IsOn)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds the vector directly to the world position. There is no rounding and no steering
    /// involved.
    /// </summary>
    public void Move(Vector3 motionVector)
    {
		transform.position = transform.position + motionVector;
	}

	/// <summary>
	/// Mouse input is passed to the brain controller, whose result decides whether the press is
	/// handled.
	/// </summary>
	public override bool MousePressed(int button, Vector3 hitPositionOnObject)
	{
		return m_brainController.MousePressed(button, hitPositionOnObject);
	}

	public override void MouseReleased(int button)
	{
		m_brainController.MouseReleased(button);
	}

    #region Pausing and unpausing
    /// <summary>
    /// Only the active sprite is paused or resumed. The other facing children are already
    /// deactivated.
    /// </summary>
    protected void OnPause()
    {
        if (m_currentDirectionSprite != null)
        {
            m_currentDirectionSprite.PauseAnim();
        }
    }
    protected void OnResume()
    {
        if (m_currentDirectionSprite != null)
        {
            m_currentDirectionSprite.UnpauseAnim();
        }
    }
    #endregion

    #region Properties

	public MotionController MotionController
	{
		get { return m_motionController; }
	}

	public BrainController BrainController
	{
		get { return m_brainController; }
	}

	public SteeringController SteeringController
	{
		get { return m_steeringController; }
	}

	public Path Path
	{
		get { return m_path; }
	}

	public CharacterType Type
	{
		get { return m_characterType; }
	}

	public GameObject CurrentDirectionObject
	{
		get { return m_currentDirectionObject; }
	}

	public PackedSprite CurrentDirectionSprite
	{
		get { return m_currentDirectionSprite; }
	}

	/// <summary>
	/// The setter skips ChangeMotion, so no animation plays. A later ChangeMotion with the same
	/// value will return early.
	/// </summary>
	public MotionType CurrentMotionType
	{
		get { return m_currentMotionType; }
        set { m_currentMotionType = value; }
	}

	public GameObject FrontObject
    {
        get { return m_frontObject; }
    }

    public GameObject BackObject
    {
        get { return m_backObject; }
    }

    public GameObject LeftObject
    {
        get { return m_leftObject; }
    }

    public GameObject RightObject
    {
        get { return m_rightObject; }
    }

    /// <summary>
    /// Lets outside code turn idle actions off or on. Awake and ObjectPoolReset set it back to
    /// true.
    /// </summary>
    public bool IdleActionsEnabled
    {
        get { return m_idleActionsEnabled; }
        set { m_idleActionsEnabled = value; }
    }

    #endregion

    /// <summary>
    /// Deactivates all four children, then activates the chosen one. It also resets the motion to
    /// None, so the next ChangeMotion replays the motion on the new sprite even if the motion
    /// itself has not changed.
    /// </summary>
    public void ChangeDirection (DirectionType directionType)
    {
        if (m_currentDirectionType == directionType)
        {
            return;
        }

        m_currentDirectionType = directionType;

        m_frontObject.gameObject.SetActiveRecursively (false);
        m_backObject.gameObject.SetActiveRecursively (false);
        m_leftObject.gameObject.SetActiveRecursively (false);
        m_rightObject.gameObject.SetActiveRecursively (false);

        switch (m_currentDirectionType)
        {
            case DirectionType.Front:
            {
                m_currentDirectionObject = m_frontObject;
                m_currentDirectionSprite = m_frontSprite;
                break;
            }
            case DirectionType.Back:
            {
                m_currentDirectionObject = m_backObject;
                m_currentDirectionSprite = m_backSprite;
                break;
            }
            case DirectionType.Left:
            {
                m_currentDirectionObject = m_leftObject;
                m_currentDirectionSprite = m_leftSprite;
                break;
            }
            case DirectionType.Right:
            {
                m_currentDirectionObject = m_rightObject;
                m_currentDirectionSprite = m_rightSprite;
                break;
            }
        }
        m_currentDirectionObject.gameObject.SetActiveRecursively (true);
        // Until ChangeMotion is called, the newly activated sprite has no animation started by
        // this class.
        m_currentMotionType = MotionType.None;
    }

    /// <summary>
    /// The motion is recorded before the sprite check. Without a current sprite, the state still
    /// changes, but no animation plays and carried items are not updated.
    /// </summary>
    public virtual void ChangeMotion (MotionType motionType)
    {
        if (m_currentMotionType == motionType)
        {
            return;
        }

        // don't change animations until current animation is finished if required
        switch (motionType)
        {
            // Idle actions may only replace an idle, sit, lie or another idle action, or None (a
            // motion cleared to be replayed). From any other motion, such as walking, the request
            // is ignored and the current motion is kept.
            case MotionType.StandAction01:
            case MotionType.StandAction02:
            case MotionType.SitAction01:
            case MotionType.SitAction02:
            case MotionType.LieAction01:
            {
                if (m_currentMotionType != MotionType.None
                    && m_currentMotionType != MotionType.StandIdle 
                    && m_currentMotionType != MotionType.SitStart
                    && m_currentMotionType != MotionType.SitEnd
                    && m_currentMotionType != MotionType.SitIdle
                    && m_currentMotionType != MotionType.Lie
                    && m_currentMotionType != MotionType.StandAction01
                    && m_currentMotionType != MotionType.StandAction02
                    && m_currentMotionType != MotionType.SitAction01
                    && m_currentMotionType != MotionType.SitAction02
                    && m_currentMotionType != MotionType.LieAction01)
                {
                    return;
                }
            }
            break;
        }

        m_currentMotionType = motionType;

        if (m_currentDirectionSprite == null)
        {
            return;
        }

        // Every MotionType has a case below, so animationName is never left empty.
        string animationName = string.Empty;
        bool pauseImediatly = false;
        switch (motionType)
        {
            case MotionType.None :
            {
                animationName = "stand_idle";
                pauseImediatly = true;
                break;
            }
            case MotionType.DraggedStart :
            {
                animationName = "stand_idle";
                pauseImediatly = true;
                break;
            }
            case MotionType.StandIdle :
            {
                animationName = "stand_idle";
                break;
            }
            case MotionType.Walk :
            {
                animationName = "walk";
                break;
            }
            case MotionType.SitStart :
            {
                animationName = "sit_start";
                break;
            }
            case MotionType.SitIdle :
            {
                animationName = "sit_idle";
                break;
            }
            case MotionType.SitEnd :
            {
                animationName = "sit_end";
                break;
            }
			case MotionType.WorkStart:
			{
				animationName = "work_start";
				break;
			}
			case MotionType.WorkIdle:
			{
				animationName = "work_idle";
				break;
			}
			case MotionType.WorkEnd:
			{
				animationName = "work_end";
				break;
			}
			case MotionType.Viewfinder:
			{
				animationName = "viewfinder";
				break;
			}
			case MotionType.Lie:
			{
				animationName = "lie";
				break;
			}
			case MotionType.CrouchStart:
			{
				animationName = "crouch_start";
				break;
			}
			case MotionType.CrouchIdle:
			{
				animationName = "crouch_idle";
				break;
			}
			case MotionType.CrouchEnd:
			{
				animationName = "crouch_end";
				break;
			}
			case MotionType.Dance :
			{
				animationName = "dance";
				break;
			}
			case MotionType.Cheer :
			{
				animationName = "cheer";
				break;
			}
            case MotionType.StandAction01:
            {
                animationName = "stand_action_01";
                break;
            }
            case MotionType.StandAction02:
            {
                animationName = "stand_action_02";
                break;
            }
            case MotionType.SitAction01:
            {
                animationName = "sit_action_01";
                break;
            }
            case MotionType.SitAction02:
            {
                animationName = "sit_action_02";
                break;
            }
            case MotionType.LieAction01:
            {
                animationName = "lie_action_01";
                break;
            }
            case MotionType.Eat:
            {
                animationName = "eat";
                break;
            }
        }

		// A subclass that returns a non-empty postfix gets it appended, so "walk" becomes "walk"
		// followed by that postfix. The base class returns empty, so names stay unchanged.
		string animationPostfix = GetAnimationNamePostfix(motionType);
		if (animationPostfix != string.Empty)
		{
			animationName = animationName + animationPostfix;
		}

		m_currentDirectionSprite.PlayAnim (animationName);

        // Pausing right after PlayAnim holds the stand_idle animation for None and DraggedStart.
        if (pauseImediatly)
        {
            m_currentDirectionSprite.PauseAnim();
        }

		// Recomputes carried items on every motion change, because their visibility depends on the
		// motion.
		CalculateCarriedItemsPositions();
    }

	/// <summary>
	/// Hook for subclasses. Returning empty keeps the base animation names.
	/// </summary>
	protected virtual string GetAnimationNamePostfix (MotionType motionType)
	{
		return string.Empty;
	}

    /// <summary>
    /// Counts the motion as finished when there is no sprite or when the sprite reports it is not
    /// animating.
    /// </summary>
    public virtual bool IsCurrentMotionFinished ()
    {
        if (m_currentDirectionSprite == null)
        {
            return true;
        }

        if (m_currentDirectionSprite.IsAnimating ())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fails once two items are carried. Otherwise it turns off highlighting on the item's Prop if
    /// there is one, stops the item's iTween animations, parents the item to the character and
    /// refreshes the view.
    /// </summary>
    public bool PickUpItem (GameObject itemToCarry)
    {
        if (m_itemsBeingCarried.Count >= 2)
        {
            return false;
        }

        Prop prop = itemToCarry.GetComponent<Prop>();
        if (prop != null)
        {
            prop.IsHighlightable = false;
        }

        // Stops any running iTween on the item so a tween cannot move it after it is parented
        // here.
        iTween.Stop(itemToCarry.gameObject);

        m_itemsBeingCarried.Add (itemToCarry);
        itemToCarry.transform.parent = transform;

        // The saved values are put back through ChangeDirection and ChangeMotion. ChangeDirection
        // itself leaves the motion at None, so ChangeMotion then replays the saved motion on the
        // current sprite.
        DirectionType currentDirection = m_currentDirectionType;
        MotionType currentMotion = m_currentMotionType;

        m_currentDirectionType = DirectionType.None;
        m_currentMotionType = MotionType.None;

        // trigger changes
        // do this to make sure the method is called
        ChangeDirection (currentDirection);
        ChangeMotion (currentMotion);

        // Needed when there is no current sprite: ChangeMotion then returns before it places the
        // items, and this call still places them.
        CalculateCarriedItemsPositions ();

        return true;
    }

    /// <summary>
    /// Returns the live list, not a copy. Changes made by the caller change what the character
    /// carries.
    /// </summary>
    public List<GameObject> GetItemsBeingCarried ()
    {
        return m_itemsBeingCarried;
    }

    /// <summary>
    /// List.Remove does nothing if the item is not carried, but the view is still refreshed.
    /// Removing index 0 moves the remaining item to index 0, so it switches sides.
    /// </summary>
    public void DropItem (GameObject itemToDrop)
    {
        m_itemsBeingCarried.Remove (itemToDrop);

        DirectionType currentDirection = m_currentDirectionType;
        MotionType currentMotion = m_currentMotionType;

        m_currentDirectionType = DirectionType.None;
        m_currentMotionType = MotionType.None;

        // trigger changes
        // do this to make sure the method is called
        ChangeDirection (currentDirection);
        ChangeMotion (currentMotion);

        CalculateCarriedItemsPositions ();
    }

    /// <summary>
    /// Empties the list, then refreshes the view the same way PickUpItem does.
    /// </summary>
    public void DropAllItems()
    {
        m_itemsBeingCarried.Clear();

        DirectionType currentDirection = m_currentDirectionType;
        MotionType currentMotion = m_currentMotionType;

        m_currentDirectionType = DirectionType.None;
        m_currentMotionType = MotionType.None;
        
        // trigger changes
        // do this to make sure the method is called
        ChangeDirection(currentDirection);
        ChangeMotion(currentMotion);
        
        CalculateCarriedItemsPositions();
    }

    /// <summary>
    /// Items are shown only while the motion is StandIdle or Walk. Their side depends on facing and
    /// list index. Facing Front with two items puts index 0 at (38,114,10) and index 1 at
    /// (-38,114,10). Facing Back mirrors the x values and uses a height of 110.
    /// </summary>
    private void CalculateCarriedItemsPositions ()
    {
        // calculate the position of the items, we want them to be behind the object being carried
        // for now don't worry about proper layering
        GameObject item;
        for (int i = 0; i < m_itemsBeingCarried.Count; i ++)
        {
            item = m_itemsBeingCarried[i];

            switch (m_currentMotionType)
            {
                case MotionType.StandIdle:
                case MotionType.Walk:
                {
                    // Checking active first avoids calling SetActiveRecursively again on items
                    // that are already in the right state.
                    if (!item.active)
                    {
                        item.SetActiveRecursively(true);
                    }
                    break;
                }
                default:
                {
                    if (item.active)
                    {
                        item.SetActiveRecursively(false);
                    }
                    break;
                }
            }

            // For facing None there is no case, so item positions keep their last values.
            switch (m_currentDirectionType)
            {
                case DirectionType.Front:
                {
                    if (i == 0)
                    {
                        item.transform.localPosition = new Vector3(38,114,10);
                    }
                    else
                    {
                        item.transform.localPosition = new Vector3(-38,114,10);
                    }
                    break;
                }
                case DirectionType.Back:
                {
                    if (i == 0)
                    {
                        item.transform.localPosition = new Vector3(-38,110,10);
                    }
                    else
                    {
                        item.transform.localPosition = new Vector3(38,110,10);
                    }
                    break;
                }
                case DirectionType.Left:
                {
                    if (i == 0)
                    {
                        item.transform.localPosition = new Vector3(-38,114,10);
                    }
                    else
                    {
                        item.transform.localPosition = new Vector3(38,114,10);
                    }
                    break;
                }
                case DirectionType.Right:
                {
                    if (i == 0)
                    {
                        item.transform.localPosition = new Vector3(38,114,10);
                    }
                    else
                    {
                        item.transform.localPosition = new Vector3(-38,114,10);
                    }
                    break;
                }
            }
        }
    }
}
