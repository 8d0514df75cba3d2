/*
 * Drives the in-game screen. On waking it picks a music track, preferring the stage's over the
 * session root's, and lists root objects to destroy on shutdown. Start hooks up the main menu and
 * sets the game state to "Intro". Each frame, while no window has focus, it picks under the mouse
 * to send MouseEnter/MouseExit messages and turns presses into actions. A left click goes first to
 * a customer at a station, then to a station, stopping at the first that accepts it, while a right
 * click clears the player's task queue. Service types map to micro-games held by the lazily found
 * InGameRoot.
 */
using UnityEngine;

public class InGameScreen : BaseGameScreen
{
    private InGameRoot m_inGameRoot;

    /// <summary>
    /// Held flags make each press get reported once and paired with a later release.
    /// </summary>
    private bool m_leftMouseDown;
    private bool m_rightMouseDown;
    private Vector3 m_mousePosition = Vector3.zero;
    /// <summary>
    /// The currently hovered object; MouseMoved sends enter and exit messages only when it changes.
    /// </summary>
    private GameObject m_mouseOverGameObject;
    
    public override void Awake()
    {
        base.Awake();
        
        AudioClip musicTrack = null;

        // Get stage based music
        StageRoot stageRoot = FindObjectOfType(typeof(StageRoot)) as StageRoot;
        if (stageRoot != null)
        {
            musicTrack = stageRoot.GetMusicTrack();
        }
            
        if (musicTrack == null && InGameRoot != null)
        {
            musicTrack = InGameRoot.GetMusicTrack();
        }

        // Change the music track
        if (musicTrack != null)
        {
            AudioManager.Instance.ChangeMusicTrack(musicTrack, true);
        }
        
        // Add nodes to destroy
        m_nodesToDestroyOnShutdown.Add("LocationBackgroundRoot");
        m_nodesToDestroyOnShutdown.Add("StageRoot");
        m_nodesToDestroyOnShutdown.Add("InGameRoot");
        m_nodesToDestroyOnShutdown.Add("TrophyRoot");
        m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
        m_nodesToDestroyOnShutdown.Add("InterfaceManager");
        m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
        m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
    }
    
    // Use this for destruction
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        m_inGameRoot = null;
        m_mouseOverGameObject = null;
    }
    
    public override void Start()
    {
        base.Start();

		// Get the reference to the main menu
        m_menuWindow = InGameRoot.m_inGameTopInterfaceBar.m_inGameMainMenu;
        
        // Change the main game state, which will begin the game
		GameMode gameMode = FindObjectOfType(typeof(GameMode)) as GameMode;
		// Without a GameMode object the state never changes to "Intro".
		if (gameMode != null) gameMode.GameStateController.ChangeState("Intro", null, null);
    }

    public override void Shutdown()
    {
        base.Shutdown();
    }

    public override void Update()
    {
        base.Update();
    
        if (!InterfaceManager.DoesWindowAlreadyHaveFocus)
        {
            // Stored so the picks in MouseMoved and MousePressed use this frame's position.
            m_mousePosition = Input.mousePosition;
            MouseMoved();

            // The held flags make each press pair with exactly one release, even if a down or up
            // event is missed while focus is elsewhere: a button no longer held counts as
            // released.
            if (!m_leftMouseDown && Input.GetMouseButtonDown(0))
            {
                m_leftMouseDown = true;
                MousePressed(0);
            }
            else if (m_leftMouseDown && !Input.GetMouseButton(0))
            {
                m_leftMouseDown = false;
                MouseReleased(0);
            }

            if (!m_rightMouseDown && Input.GetMouseButtonDown(1))
            {
                m_rightMouseDown = true;
                MousePressed(1);
            }
            else if (m_rightMouseDown && !Input.GetMouseButton(1))
            {
                m_rightMouseDown = false;
                MouseReleased(1);
            }
        }
        else
        {
            // Mouse is over another window, so handle here
            if (m_mouseOverGameObject != null)
            {
                MouseExit(m_mouseOverGameObject);
                m_mouseOverGameObject = null;
            }
        }
    }    
    
    private void MousePressed(int button)
    {
        // If mouse is over a ui control, ignore input
        if (UIManager.instance.MouseOverUIControl) return;
        
        if (UIManager.instance.blockInput)
            return;

        if (button == 0)
        {
            ////////////////////////
            // First do Customers //
            ////////////////////////
            m_hits = base.Pick(m_mousePosition, 256);

            Transform hitTransform;
            RaycastHit hitRaycastHit;

            if (GetFirstCustomerAtAStation(m_hits, out hitTransform, out hitRaycastHit))
            {
                Character character = (Character)hitTransform.GetComponent(typeof(Character));
                if (character != null)
                {
                    // When ClickTarget is set, only that object may take the click and every other
                    // hit is ignored.
                    if (ClickTarget == null || ClickTarget == character.transform)
                    {
                        // A true return means the character handled the press, so stations are not
                        // tried.
                        if (character.MousePressed(button, hitRaycastHit.point))
                        {
                            return;
                        }
                    }
                }
            }
            
            /////////////////////
            // Then do Stations //
            /////////////////////
            if (GetFirstHitOfType(m_hits, typeof(Station), out hitTransform, out hitRaycastHit))
            {
                Station station = (Station)hitTransform.GetComponent(typeof(Station));
                if (station != null)
                {
                    if (ClickTarget == null || ClickTarget == station.transform)
                    {
                        if (station.MousePressed(button, hitRaycastHit.point))
                        {
                            return;
                        }
                    }
                }
            }
        }
        else if (button == 1)
        {
            Player player = CharacterManager.Player;
            // Right click clears the queue only when the player reports being ready to accept
            // tasks.
            if (player.ReadyToAcceptTasks)
            {
                player.ClearTaskQueue();
            }
        }
    }

    private void MouseReleased(int button)
    {
        // Releases go only to a dragged object, and only if it has a Character component.
        if (DraggingObject != null)
        {
            Character character = (Character)DraggingObject.GetComponent(typeof(Character));
            if (character != null)
            {
                character.MouseReleased(button);
            }
        }
    }

    private void MouseMoved()
    {
        Transform hitTransform;
        RaycastHit hitRaycastHit;
        
        GameObject gameObject = null;

        // Hover is computed only when DoMouseOver returns true; otherwise gameObject stays null
        // and any current hover is exited below.
        if (UIManager.instance.DoMouseOver())
        {
            m_hits = base.Pick(m_mousePosition, 256);

            // Find mouse over objects
            if (DraggingObject == null && GetFirstHitOfType(m_hits, typeof(Transform), out hitTransform, out hitRaycastHit))
            {
                if (!UIManager.instance.MouseOverUIControl)
                {
                    gameObject = hitTransform.gameObject;
                }
            }
        }
        
        // When hover moves straight from one object to another, the old one gets MouseExit before
        // the new one gets MouseEnter.
        if(m_mouseOverGameObject != gameObject)
        {
            if(m_mouseOverGameObject != null)
            {
                MouseExit(m_mouseOverGameObject);
                m_mouseOverGameObject = null;
            }
            
            m_mouseOverGameObject = gameObject;
            
            if(m_mouseOverGameObject != null)
            {
                MouseEnter(m_mouseOverGameObject);
            }
        }
    }
    
    private void MouseEnter(GameObject gameObject)
    {
        // DontRequireReceiver lets objects without a MouseEnter method be hovered without an
        // error.
        gameObject.SendMessage("MouseEnter", SendMessageOptions.DontRequireReceiver);
    }
        
    private void MouseExit(GameObject gameObject)
    {
        gameObject.SendMessage("MouseExit", SendMessageOptions.DontRequireReceiver);
    }
    
    public override BaseMicroGame GetMicroGameForServiceType(ServicesManager.ServiceType serviceType)
    {
        switch (serviceType)
        {
            case ServicesManager.ServiceType.Flight: return InGameRoot.m_microGameFlight;
            case ServicesManager.ServiceType.FlightMeal: return InGameRoot.m_microGameFlightMeal;
            case ServicesManager.ServiceType.Date: return InGameRoot.m_microGameDate;
            case ServicesManager.ServiceType.Passport: return InGameRoot.m_microGamePassport;
            case ServicesManager.ServiceType.Hotel: return InGameRoot.m_microGameHotel;
            case ServicesManager.ServiceType.Activities: return InGameRoot.m_microGameActivities;
        }
        // Service types without a case return null.
        return null;
    }

    #region Properties

    public InGameRoot InGameRoot
    {
        get 
        { 
            // Unity's null check is also true for a destroyed object, so the search runs again in
            // that case.
            if (m_inGameRoot == null) m_inGameRoot = (InGameRoot)FindObjectOfType(typeof(InGameRoot));
            return m_inGameRoot;
        }
    }

    #endregion    
}
