/*
 * Game screen for a destination level: it chooses the music, names the scene roots to destroy on
 * shutdown, starts either a tutorial or the intro, and turns raw mouse input into press, release
 * and hover events for picked objects. Update polls the buttons only while no window has focus. A
 * left press offers the click to draggable items, then customers at stations, then stations,
 * stopping at the first that accepts it; a right press clears the player's task queue. Releases go
 * to the dragged prop, and hovering tracks one object, sending it MouseEnter and MouseExit
 * messages.
 */
using UnityEngine;

public class DestinationScreen : BaseGameScreen {
 
    private DestinationRoot m_destinationRoot;
    /// <summary>
    /// Looked up in the scene on first use and cached.
    /// </summary>
    public DestinationRoot DestinationRoot {
        get {
            if (m_destinationRoot == null) {
                m_destinationRoot = FindObjectOfType(typeof(DestinationRoot)) as DestinationRoot;
            }
            return m_destinationRoot;
        }
    }
    
    private DestinationTypeRoot m_destinationTypeRoot;
    public DestinationTypeRoot DestinationTypeRoot {
        get {
            if (m_destinationTypeRoot == null)  {
                m_destinationTypeRoot = FindObjectOfType(typeof(DestinationTypeRoot)) as DestinationTypeRoot;
            }
            return m_destinationTypeRoot;
        }
    }
    
    private bool m_leftMouseDown;
    private bool m_rightMouseDown;
    
    private GameObject m_mouseOverGameObject;
    
    private Vector3 m_mousePosition = Vector3.zero;

    public DestinationScreen() {
		
    }
	
    public override void Awake() {
        base.Awake();
        
        // Play the background music for the current destination
        AudioClip musicTrack = null;
        
        // Stage music takes priority; the destination's random track is the fallback, and nothing
        // changes if neither yields a clip.
        StageRoot stageRoot = FindObjectOfType(typeof(StageRoot)) as StageRoot;
        if (stageRoot != null) {
            musicTrack = stageRoot.GetMusicTrack();
        }
        
        // If we couldn't find one, use the destination default
        if (musicTrack == null && DestinationRoot != null) {
            musicTrack = DestinationRoot.GetMusicTrack();
        }
        
        if (musicTrack != null) {
            AudioManager.Instance.ChangeMusicTrack(musicTrack, true);
        }        
        
    	// Names of scene nodes the base screen destroys when this screen shuts down.
    	m_nodesToDestroyOnShutdown.Add("DestinationBackgroundRoot");
    	m_nodesToDestroyOnShutdown.Add("DestinationTypeRoot");
    	m_nodesToDestroyOnShutdown.Add("StageRoot");
    	m_nodesToDestroyOnShutdown.Add("DestinationRoot");
    	m_nodesToDestroyOnShutdown.Add("TrophyRoot");
    	m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
    	m_nodesToDestroyOnShutdown.Add("InterfaceManager");
    	m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
    	m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
    }
    
    public override void OnDestroy() {
        base.OnDestroy();
        
        m_destinationRoot = null;
        m_destinationTypeRoot = null;
        m_mouseOverGameObject = null;
    }
		
	public override void Start() {
        base.Start();
        
		// The in-game menu comes from the destination's top bar, so DestinationRoot must exist by
		// Start.
		m_menuWindow = DestinationRoot.m_destinationTopInterfaceBar.m_inGameMainMenu;

        GameMode gameMode = FindObjectOfType(typeof(GameMode)) as GameMode;
        if (gameMode != null) {
        
            ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
            
            // Only one state is chosen: the generic tutorial first, then the unseen tutorial for
            // the current destination, otherwise the intro.
            if (!profile.GetHasSeenTutorial(Global.TutorialType.DestinationGeneric)) {
                gameMode.GameStateController.ChangeState("GenericTutorial", null, null);
            } else if (Game.CurrentDestination == Global.DestinationType.Beach && !profile.GetHasSeenTutorial(Global.TutorialType.DestinationBeach)) {
                gameMode.GameStateController.ChangeState("BeachTutorial", null, null);
            } else if (Game.CurrentDestination == Global.DestinationType.Food && !profile.GetHasSeenTutorial(Global.TutorialType.DestinationFood)) {
                gameMode.GameStateController.ChangeState("FoodTutorial", null, null);
            } else if (Game.CurrentDestination == Global.DestinationType.Dance && !profile.GetHasSeenTutorial(Global.TutorialType.DestinationDance)) {
                gameMode.GameStateController.ChangeState("DanceTutorial", null, null);
            } else {
                gameMode.GameStateController.ChangeState("Intro", null, null);    
            }                        
        }
	}

    public override void Shutdown() {
        base.Shutdown();
     }
     
    public override void Update() {
        base.Update();
        
        // While a window has focus, button flags are not updated and any hovered object gets
        // MouseExit once.
        if (!InterfaceManager.DoesWindowAlreadyHaveFocus) {
        
            m_mousePosition = Input.mousePosition;
            MouseMoved();
            
            // The flags pair each press with one release, so a down event is ignored until the
            // matching up is seen.
            if (!m_leftMouseDown && Input.GetMouseButtonDown(0)) {
                m_leftMouseDown = true;
                MousePressed(0);
            } else if (m_leftMouseDown && Input.GetMouseButtonUp(0)) {
                m_leftMouseDown = false;
                MouseReleased(0);
            }
            
            if (!m_rightMouseDown && Input.GetMouseButtonDown(1)) {
                m_rightMouseDown = true;
                MousePressed(1);
            } else if (m_rightMouseDown && Input.GetMouseButtonUp(1)) {
                m_rightMouseDown = false;
                MouseReleased(1);
            }
        } else {
            if (m_mouseOverGameObject != null) {
                MouseExit(m_mouseOverGameObject);
                m_mouseOverGameObject = null;            
            }
        }
    }
    
    void MousePressed(int button) {
        // Clicks over UI controls or while UI input is blocked never reach scene objects.
        if (UIManager.instance.MouseOverUIControl) {
            return;
        }
        if (UIManager.instance.blockInput) {
            return;
        }
        
        if (button == 0) {
            m_hits = Pick(m_mousePosition, 256);
            Transform validHitTransform;
            RaycastHit validHit;
            // Order sets priority: a draggable item, then a customer at a station, then a station;
            // each returning true stops the search.
            if (GetFirstHitOfType(m_hits, typeof(DraggableItem), out validHitTransform, out validHit)) {
                DraggableItem draggableItem = (DraggableItem)validHitTransform.GetComponent(typeof(DraggableItem));
                if (draggableItem != null) {
                    if (draggableItem.MousePressed(button, validHit.point)) {
                        return;
                    }
                }
            }
            if (GetFirstCustomerAtAStation(m_hits, out validHitTransform, out validHit)) {
                Character character = (Character)validHitTransform.GetComponent(typeof(Character));
                if (character != null) {
                    if (character.MousePressed(button, validHit.point)) {
                        return;
                    }
                }
            }
            if (GetFirstHitOfType(m_hits, typeof(Station), out validHitTransform, out validHit)) {
                Station station = (Station)validHitTransform.GetComponent(typeof(Station));
                if (station != null) {
                    if (station.MousePressed(button, validHit.point)) {
                        return;
                    }
                }
            }
        } else if (button == 1) {
            // The right button cancels the player's queued tasks, but only when the player is
            // ready to accept tasks.
            Player player = CharacterManager.Player;
            if (player.ReadyToAcceptTasks) {
                player.ClearTaskQueue();
            }
        }
    }
    
    void MouseReleased(int button) {
        // Releases are forwarded only to a dragged object that has a Prop component, with the
        // button number.
        if (DraggingObject != null) {
            Prop prop = (Prop)DraggingObject.GetComponent(typeof(Prop));
            if (prop != null) {
                prop.MouseReleased(button);
            }
        }
    }
    
    void MouseMoved() {
        Transform validHitTransform;
        RaycastHit validHit;
        GameObject dragTarget = null;
        
        // Hover is resolved only when the UI allows scene mouse-over; the first hit of any kind
        // becomes the target, except while dragging or over a UI control.
        if (UIManager.instance.DoMouseOver()) {
	        m_hits = Pick(m_mousePosition, 256);
			if (DraggingObject == null && GetFirstHitOfType(m_hits, typeof(Transform), out validHitTransform, out validHit) && !UIManager.instance.MouseOverUIControl) {
	            dragTarget = validHitTransform.gameObject;
	        }
        }
        
        // Messages fire only on change: MouseExit to the old object, then MouseEnter to the new
        // one.
        if (m_mouseOverGameObject != dragTarget) {

            if (m_mouseOverGameObject != null) {
                MouseExit(m_mouseOverGameObject);
                m_mouseOverGameObject = null;
            }
            
            m_mouseOverGameObject = dragTarget;
            
            if (m_mouseOverGameObject != null) {
                MouseEnter(m_mouseOverGameObject);
            }
        }
    }
    
    void MouseEnter(GameObject gameObject) {
        // DontRequireReceiver lets objects without a MouseEnter or MouseExit method be hovered
        // without error.
        gameObject.SendMessage("MouseEnter", SendMessageOptions.DontRequireReceiver);
    }

    void MouseExit(GameObject gameObject) {
        gameObject.SendMessage("MouseExit", SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// The game mode's micro-game takes priority; the destination type root is asked only when none
    /// is found.
    /// </summary>
    public override BaseMicroGame GetMicroGameForServiceType(ServicesManager.ServiceType serviceType) {
        BaseMicroGame microGame = null;
        
        GameMode gameMode = FindObjectOfType(typeof(GameMode)) as GameMode;
        if (gameMode != null) {
            microGame = gameMode.GetMicroGameForServiceType(serviceType);
        }
        
        if (microGame == null) {
            microGame = DestinationTypeRoot.GetMicroGameForServiceType(serviceType);
        }
        
        return microGame;
    }

}
