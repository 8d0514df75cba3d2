/*
 * Runs a scripted two-customer tutorial on top of the career game mode. Update ticks the shared
 * game state controller and then calls UpdateTutorialState, which checks the current step's goal
 * each frame: a customer's station, the dragged object, or the player's brain state. When the goal
 * is met it calls StartTutorialState, which applies the next step's setup once: it spawns
 * customers, points the screen's click and drag targets, switches the player's ReadyToAcceptTasks,
 * and swaps the hint group through ShowTutorialGroup. Later steps read the stations cached in the
 * ShowStartDialog step, so that step must run first. A drop at the wrong station sends the flow
 * back to the matching drag step, so the player repeats it until the customer lands where
 * intended.
 */
using UnityEngine;

public class GameModeCareerTutorial : GameMode
{
    /// <summary>
    /// Steps are declared in their usual order, except Customer01WalkingToCash, which follows the
    /// first customer's second service but is declared after SecondCustomerEnterAgency. Only
    /// StartNextTutorialState depends on declaration order; every other transition names its target
    /// step. None (-1) is the value before any step has started.
    /// </summary>
    public enum TutorialState
    {
        None = -1,
        ShowStartDialog, 
        FirstCustomerEnterAgency,
        DragCustomer01ToStation01,
        DropCustomer01InToStation01,
        PerformServiceOnCustomer01InStation01,
        PerformingServiceOnCustomer01InStation01,
        DragCustomer01ToStation02,
        DropCustomer01InToStation02,
        PerformServiceOnCustomer01InStation02,
        PerformingServiceOnCustomer01InStation02,
        SecondCustomerEnterAgency,
        Customer01WalkingToCash,

        DragCustomer02ToStation01,
        DropCustomer02InToStation01,
        PerformServiceOnCustomer02InStation01,
        PerformingServiceOnCustomer02InStation01,
        DragCustomer02ToStation02,
        DropCustomer02InToStation02,
        PerformServiceOnCustomer02InStation02,
        PerformingServiceOnCustomer02InStation02,        
        Customer02WalkingToCash,

        CustomersReadyToPay,
        CustomersLeavingAgency,

        ShowEndDialog,
    }

    /// <summary>
    /// Unity serializes these public fields. Each prefab is spawned once, in the step where its
    /// customer enters the agency.
    /// </summary>
    public Customer m_customer01Prefab;
    public Customer m_customer02Prefab;

    /// <summary>
    /// Built in Awake with the shared m_gameStateController, which Update ticks every frame.
    /// </summary>
    protected GameModeCareerTutorialState_Intro m_careerStateIntro;
    protected GameModeCareerTutorialState_InGame m_careerStateInGame;
    protected GameModeCareerTutorialState_GameOver m_careerStateGameOver;

    // for the tutorial
    protected TutorialState m_tutorialState;
    /// <summary>
    /// Set when each customer is spawned. Only the two entering steps check these for null; all
    /// later steps assume they are set.
    /// </summary>
    private Customer m_customer01;
    private Customer m_customer02;
    /// <summary>
    /// Looked up once in the ShowStartDialog step and only read afterwards. While a service is
    /// running, the waiting station is also where ClickTarget is parked.
    /// </summary>
    private Station m_waitingStation01;
    private Station m_brochureStation01;
    private Station m_destinationStation01;
    private Station m_destinationStation02;
    private Station m_ticketStation01;
    private Station m_cashStation01;
    
    /// <summary>
    /// The hint group currently shown. ShowTutorialGroup deactivates it before replacing it, so
    /// this field tracks a single group at a time.
    /// </summary>
    private InGameTutorialGroup m_currentTutorialGroup;

    public override void Awake()
    {
        base.Awake();

        // Starting at None means UpdateTutorialState matches no case and does nothing until a
        // caller starts the ShowStartDialog step.
        m_tutorialState = TutorialState.None;
        m_currentTutorialGroup = null;

        m_careerStateIntro = new GameModeCareerTutorialState_Intro("Intro", m_gameStateController);
        m_careerStateInGame = new GameModeCareerTutorialState_InGame("InGame", m_gameStateController);
        m_careerStateGameOver = new GameModeCareerTutorialState_GameOver("GameOver", m_gameStateController);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_customer01Prefab = null;
        m_customer02Prefab = null;
        m_careerStateIntro = null;
        m_careerStateInGame = null;
        m_careerStateGameOver = null;

        m_customer01 = null;
        m_customer02 = null;
        m_waitingStation01 = null;
        m_brochureStation01 = null;
        m_destinationStation01 = null;
        m_destinationStation02 = null;
        m_ticketStation01 = null;
        m_cashStation01 = null;
        m_currentTutorialGroup = null;
    }

    public override void Start()
    {
        base.Start();
    }

	/// <summary>
	/// This is not an override; Unity finds Update by name. The controller updates before the
	/// tutorial is checked, so each frame's tutorial checks see that frame's controller update.
	/// </summary>
	public virtual void Update ()
    {
        m_gameStateController.Update();

        UpdateTutorialState();
	}

    /// <summary>
    /// Advances by enum value. From None (-1) it starts ShowStartDialog (0); from
    /// FirstCustomerEnterAgency (1) it starts DragCustomer01ToStation01 (2).
    /// </summary>
    public void StartNextTutorialState()
    {
        StartTutorialState(m_tutorialState + 1);
    }

    /// <summary>
    /// Applies a step's one-time setup. The current screen must be a BaseGameScreen, because the
    /// cast below throws otherwise, and also an InGameTutorialScreen, because the second cast
    /// yields null otherwise. The first cast runs even when the requested step is already current.
    /// </summary>
    public void StartTutorialState(TutorialState tutorialState)
    {
        BaseGameScreen gameScreen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;

        // Requesting the step already current returns here. Polling code can therefore ask for a
        // step repeatedly without respawning customers or resetting targets.
        if (m_tutorialState == tutorialState)
        {
            return;
        }

        // The step is stored before its setup runs. If the setup throws partway, the step still
        // counts as current, and a repeat call returns at the check above.
        m_tutorialState = tutorialState;

        InGameTutorialRoot inGameTutorialRoot = (ScreenManager.Instance.CurrentScreen as InGameTutorialScreen).InGameTutorialRoot;

        switch (m_tutorialState)
        {
            case TutorialState.ShowStartDialog:
                // Needs at least two DestinationStation objects in the scene. Index 0 becomes
                // station 01 and index 1 becomes station 02, in the order the lookup returns them.
                DestinationStation[] destinationStations = FindObjectsOfType(typeof(DestinationStation)) as DestinationStation[];
                m_destinationStation01 = destinationStations[0];
                m_destinationStation02 = destinationStations[1];
                // Each named object must exist and carry a Station component; otherwise Find or
                // GetComponent leaves nothing to dereference and this line throws.
                m_waitingStation01 = GameObject.Find("WaitingStation_Version1").GetComponent<Station>();
                m_brochureStation01 = GameObject.Find("BrochureStation_Version1").GetComponent<Station>();
                m_ticketStation01 = GameObject.Find("TicketStation_Version1").GetComponent<Station>();
                m_cashStation01 = GameObject.Find("CashStation_Version1").GetComponent<Station>();
                
				gameScreen.ClickTarget = m_waitingStation01.transform;
				
                inGameTutorialRoot.m_startDialog.ShowWindow(true);
                break;
                
            case TutorialState.FirstCustomerEnterAgency:
                // The "as" cast yields null if the spawned character is not a Customer. In that
                // case the setup below is skipped, and the check for this step keeps waiting
                // because it tests for null.
                m_customer01 = CharacterManager.Instance.SpawnCharacter(m_customer01Prefab.gameObject, "Customer001") as Customer;
                if (m_customer01 != null)
                {
                    // The customer is placed at spawn start node 1 of its path and sent to the
                    // waiting station. The poll advances once the customer's current station is a
                    // waiting station.
                    m_customer01.transform.position = m_customer01.Path.GetSpawnStartNode(1).Position;
                    m_customer01.MotionController.ChangeState("Idle");
    				m_customer01.BrainController.ChangeState("MoveToStation", m_waitingStation01);
				    // The desired services are reset and then filled with Brochure, Flight and
				    // Pay. Later steps check Brochure and Flight through AlreadyHadService.
				    m_customer01.ClearDesiredServices();
				    m_customer01.AddDesiredService(ServicesManager.ServiceType.Brochure);
				    m_customer01.AddDesiredService(ServicesManager.ServiceType.Flight);
				    m_customer01.AddDesiredService(ServicesManager.ServiceType.Pay);
				    
				    // The player stays blocked from taking tasks until
				    // PerformServiceOnCustomer01InStation01 turns this back on.
				    CharacterManager.Player.ReadyToAcceptTasks = false;
                }
                break;

            case TutorialState.DragCustomer01ToStation01:
                // Drag steps set both the place the customer should be dropped and the object to
                // click. The drop step that follows keeps these targets and only changes the
                // hints.
                gameScreen.DragTarget = m_brochureStation01.transform;
                gameScreen.ClickTarget = m_customer01.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step01_dragCustomer01ToStation01);
                break;
                
            case TutorialState.DropCustomer01InToStation01:
                // Only the hints change here; the targets set by the drag step stay in place.
                ShowTutorialGroup(inGameTutorialRoot.m_step02_dropCustomer01InToStation01);
                break;
                
            case TutorialState.PerformServiceOnCustomer01InStation01:
                // Service steps let the player act and point the click at the customer.
                // UpdateTutorialState then waits for the player's brain to enter its
                // perform-service state.
                CharacterManager.Player.ReadyToAcceptTasks = true;
				gameScreen.ClickTarget = m_customer01.transform;
				ShowTutorialGroup(inGameTutorialRoot.m_step03_performServiceOnCustomer01InStation01);
                break;

            case TutorialState.PerformingServiceOnCustomer01InStation01:
                // While the service runs, tasks are blocked again, the click target moves off the
                // customer, and passing null hides the current hints without showing new ones.
                CharacterManager.Player.ReadyToAcceptTasks = false;
				gameScreen.ClickTarget = m_waitingStation01.transform;
                ShowTutorialGroup(null);
                break;
                
            case TutorialState.DragCustomer01ToStation02:
                gameScreen.DragTarget = m_destinationStation01.transform;
                gameScreen.ClickTarget = m_customer01.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step04_dragCustomer01ToStation02);
                break;

            case TutorialState.DropCustomer01InToStation02:
                ShowTutorialGroup(inGameTutorialRoot.m_step05_dropCustomer01InToStation02);
                break;

            case TutorialState.PerformServiceOnCustomer01InStation02:
                CharacterManager.Player.ReadyToAcceptTasks = true;
				gameScreen.ClickTarget = m_customer01.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step06_performServiceOnCustomer01InStation02);
                break;

            case TutorialState.PerformingServiceOnCustomer01InStation02:
                CharacterManager.Player.ReadyToAcceptTasks = false;
				gameScreen.ClickTarget = m_waitingStation01.transform;
                ShowTutorialGroup(null);
                break;

            // No setup is needed here; the previous step already hid the hints and blocked tasks.
            case TutorialState.Customer01WalkingToCash:
                break;
                
            case TutorialState.SecondCustomerEnterAgency:
                // ReadyToAcceptTasks is left untouched here, so it stays false from
                // PerformingServiceOnCustomer01InStation02 until
                // PerformServiceOnCustomer02InStation01. This customer wants Flight, Tickets and
                // Pay.
                m_customer02 = CharacterManager.Instance.SpawnCharacter(m_customer02Prefab.gameObject, "Customer002") as Customer;
                if (m_customer02 != null)
                {
                    m_customer02.transform.position = m_customer02.Path.GetSpawnStartNode(1).Position;
                    m_customer02.MotionController.ChangeState("Idle");
    				m_customer02.BrainController.ChangeState("MoveToStation", m_waitingStation01);
				    m_customer02.ClearDesiredServices();
				    m_customer02.AddDesiredService(ServicesManager.ServiceType.Flight);
				    m_customer02.AddDesiredService(ServicesManager.ServiceType.Tickets);
				    m_customer02.AddDesiredService(ServicesManager.ServiceType.Pay);
				}
                break;

            case TutorialState.DragCustomer02ToStation01:
                // The second customer is sent first to destination station 02 and then, in
                // DragCustomer02ToStation02, to the ticket station.
                gameScreen.DragTarget = m_destinationStation02.transform;
                gameScreen.ClickTarget = m_customer02.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step08_dragCustomer02ToStation01);
                break;

            case TutorialState.DropCustomer02InToStation01:
                ShowTutorialGroup(inGameTutorialRoot.m_step09_dropCustomer02InToStation01);
                break;

            case TutorialState.PerformServiceOnCustomer02InStation01:
                CharacterManager.Player.ReadyToAcceptTasks = true;
				gameScreen.ClickTarget = m_customer02.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step10_performServiceOnCustomer02InStation01);
                break;

            case TutorialState.PerformingServiceOnCustomer02InStation01:
                CharacterManager.Player.ReadyToAcceptTasks = false;
				gameScreen.ClickTarget = m_waitingStation01.transform;
                ShowTutorialGroup(null);
                break;
                
            case TutorialState.DragCustomer02ToStation02:
                gameScreen.DragTarget = m_ticketStation01.transform;
                gameScreen.ClickTarget = m_customer02.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step11_dragCustomer02ToStation02);
                break;

            case TutorialState.DropCustomer02InToStation02:
                ShowTutorialGroup(inGameTutorialRoot.m_step12_dropCustomer02InToStation02);
                break;

            case TutorialState.PerformServiceOnCustomer02InStation02:
                CharacterManager.Player.ReadyToAcceptTasks = true;
				gameScreen.ClickTarget = m_customer02.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step13_performServiceOnCustomer02InStation02);
                break;

            case TutorialState.PerformingServiceOnCustomer02InStation02:
                CharacterManager.Player.ReadyToAcceptTasks = false;
				gameScreen.ClickTarget = m_waitingStation01.transform;
                ShowTutorialGroup(null);
                break;

            case TutorialState.CustomersReadyToPay:
                // Tasks are enabled one last time, with the click pointed at the cash station, so
                // the player can serve the customers there.
                CharacterManager.Player.ReadyToAcceptTasks = true;
				gameScreen.ClickTarget = m_cashStation01.transform;
                ShowTutorialGroup(inGameTutorialRoot.m_step14_customersReadyToPay);
                break;
                
            case TutorialState.CustomersLeavingAgency:
                CharacterManager.Player.ReadyToAcceptTasks = false;
				gameScreen.ClickTarget = m_waitingStation01.transform;
                ShowTutorialGroup(null);
                break;
        
            case TutorialState.ShowEndDialog:
                // No hint group is active at this point, because the CustomersLeavingAgency step
                // already hid it.
                inGameTutorialRoot.m_endDialog.ShowWindow(true);
                break;
        }

    }

    /// <summary>
    /// Called every frame from Update. Each case tests the current step's goal, and either starts
    /// the next step or leaves the state unchanged. None and the two dialog steps have no exit
    /// here, so leaving them depends on a direct call to StartNextTutorialState or
    /// StartTutorialState.
    /// </summary>
    public void UpdateTutorialState()
    {   
        Player player = CharacterManager.Player;
        
        switch (m_tutorialState)
        {
            case TutorialState.ShowStartDialog:
                break;

            case TutorialState.FirstCustomerEnterAgency:
                // Keeps waiting while the customer is missing, has no current station, or is at a
                // station of another type.
                if (m_customer01 != null && m_customer01.CurrentStation != null)
                {
                    if (m_customer01.CurrentStation.Type == Station.StationType.Waiting)
                    {
                        StartNextTutorialState();
                    }
                }
                break;
                
            case TutorialState.DragCustomer01ToStation01:
                // Advances on the first frame the screen reports this customer's transform as the
                // dragged object.
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject == m_customer01.transform)
                {
                    StartTutorialState(TutorialState.DropCustomer01InToStation01);
                }
                break;

            case TutorialState.DropCustomer01InToStation01:
                // Acts once the customer is no longer being dragged. Landing at the brochure
                // station advances the tutorial. Any other result, including no station at all,
                // restarts the drag step, whose setup shows the drag hints again.
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject != m_customer01.transform)
                {
                    if (m_customer01.CurrentStation == m_brochureStation01)
                    {
                        StartTutorialState(TutorialState.PerformServiceOnCustomer01InStation01);
                    }
                    else
                    {
                        StartTutorialState(TutorialState.DragCustomer01ToStation01);
                    }
                }
                break;

            case TutorialState.PerformServiceOnCustomer01InStation01:
                // Reference comparison with the player's own perform-service state object. The
                // step advances as soon as the player starts any service, since no station is
                // checked.
                if (player.BrainController.CurrentState == player.m_brainStatePerformServiceOnCustomerAtStation)
                {
                    StartTutorialState(TutorialState.PerformingServiceOnCustomer01InStation01);
                }
                break;

            case TutorialState.PerformingServiceOnCustomer01InStation01:
                // Both conditions must hold: the brochure service is recorded, and the customer is
                // flagged as waiting to move to another station.
                if (m_customer01.AlreadyHadService(ServicesManager.ServiceType.Brochure))
                {
                    if (m_customer01.WaitingToMoveToAnotherStation)
                    {
                        StartTutorialState(TutorialState.DragCustomer01ToStation02);
                    }
                }
                break;

            case TutorialState.DragCustomer01ToStation02:
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject == m_customer01.transform)
                {
                    StartTutorialState(TutorialState.DropCustomer01InToStation02);
                }
                break;

            case TutorialState.DropCustomer01InToStation02:
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject != m_customer01.transform)
                {
                    if (m_customer01.CurrentStation == m_destinationStation01)
                    {
                        StartTutorialState(TutorialState.PerformServiceOnCustomer01InStation02);
                    }
                    else
                    {
                        StartTutorialState(TutorialState.DragCustomer01ToStation02);
                    }
                }
                break;

            case TutorialState.PerformServiceOnCustomer01InStation02:
                if (player.BrainController.CurrentState == player.m_brainStatePerformServiceOnCustomerAtStation)
                {
                    StartTutorialState(TutorialState.PerformingServiceOnCustomer01InStation02);
                }
                break;

            case TutorialState.PerformingServiceOnCustomer01InStation02:
                if (m_customer01.AlreadyHadService(ServicesManager.ServiceType.Flight))
                {
                    // Once Flight is served, a customer with no current station has left the
                    // destination station. The next step waits for it to reach a cash station.
                    if (m_customer01.CurrentStation == null)
                    {
                        StartTutorialState(TutorialState.Customer01WalkingToCash);
                    }
                }
                break;

            case TutorialState.Customer01WalkingToCash:
                // Any station of type Cash counts, not only m_cashStation01. Arriving there starts
                // the second customer.
                if (m_customer01.CurrentStation != null && m_customer01.CurrentStation.Type == Station.StationType.Cash)
                {
                    StartTutorialState(TutorialState.SecondCustomerEnterAgency);
                }
                break;

            case TutorialState.SecondCustomerEnterAgency:
                // Same entry test as for the first customer; a failed spawn leaves the tutorial
                // waiting here.
                if (m_customer02 != null && m_customer02.CurrentStation != null)
                {
                    if (m_customer02.CurrentStation.Type == Station.StationType.Waiting)
                    {
                        StartTutorialState(TutorialState.DragCustomer02ToStation01);
                    }
                }
                break;
                
            case TutorialState.DragCustomer02ToStation01:
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject == m_customer02.transform)
                {
                    StartTutorialState(TutorialState.DropCustomer02InToStation01);
                }
                break;

            case TutorialState.DropCustomer02InToStation01:
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject != m_customer02.transform)
                {
                    // The correct target for this drop is destination station 02. Any other result
                    // returns to DragCustomer02ToStation01.
                    if (m_customer02.CurrentStation == m_destinationStation02)
                    {
                        StartTutorialState(TutorialState.PerformServiceOnCustomer02InStation01);
                    }
                    else
                    {
                        StartTutorialState(TutorialState.DragCustomer02ToStation01);
                    }
                }
                break;

            case TutorialState.PerformServiceOnCustomer02InStation01:
                if (player.BrainController.CurrentState == player.m_brainStatePerformServiceOnCustomerAtStation)
                {
                    StartTutorialState(TutorialState.PerformingServiceOnCustomer02InStation01);
                }
                break;

            case TutorialState.PerformingServiceOnCustomer02InStation01:
                // The first service for this customer is Flight rather than Brochure, so Flight is
                // checked before the customer is released to the ticket station.
                if (m_customer02.AlreadyHadService(ServicesManager.ServiceType.Flight))
                {
                    if (m_customer02.WaitingToMoveToAnotherStation)
                    {
                        StartTutorialState(TutorialState.DragCustomer02ToStation02);
                    }
                }
                break;

            case TutorialState.DragCustomer02ToStation02:
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject == m_customer02.transform)
                {
                    StartTutorialState(TutorialState.DropCustomer02InToStation02);
                }
                break;

            case TutorialState.DropCustomer02InToStation02:
                if ((ScreenManager.Instance.CurrentScreen as BaseGameScreen).DraggingObject != m_customer02.transform)
                {
                    if (m_customer02.CurrentStation == m_ticketStation01)
                    {
                        StartTutorialState(TutorialState.PerformServiceOnCustomer02InStation02);
                    }
                    else
                    {
                        StartTutorialState(TutorialState.DragCustomer02ToStation02);
                    }
                }
                break;

            case TutorialState.PerformServiceOnCustomer02InStation02:
                if (player.BrainController.CurrentState == player.m_brainStatePerformServiceOnCustomerAtStation)
                {
                    StartTutorialState(TutorialState.PerformingServiceOnCustomer02InStation02);
                }
                break;

            case TutorialState.PerformingServiceOnCustomer02InStation02:
                // Tickets is the second service. Leaving the ticket station, shown by having no
                // current station, starts the walk to the cash station.
                if (m_customer02.AlreadyHadService(ServicesManager.ServiceType.Tickets))
                {
                    if (m_customer02.CurrentStation == null)
                    {
                        StartTutorialState(TutorialState.Customer02WalkingToCash);
                    }
                }
                break;

            case TutorialState.Customer02WalkingToCash:
                if (m_customer02.CurrentStation != null && m_customer02.CurrentStation.Type == Station.StationType.Cash)
                {
                    StartTutorialState(TutorialState.CustomersReadyToPay);
                }
                break;

            case TutorialState.CustomersReadyToPay:
                // The same brain-state test as the service steps: the player starting a service at
                // the cash station moves the customers on to leave.
                if (player.BrainController.CurrentState == player.m_brainStatePerformServiceOnCustomerAtStation)
                {
                    StartTutorialState(TutorialState.CustomersLeavingAgency);
                }
                break;
                
            case TutorialState.CustomersLeavingAgency:
                // Counts every active customer, so both tutorial customers, and any others, must
                // have left before the end dialog appears.
                if (CharacterManager.NumActiveCustomers <= 0)
                {
                    StartTutorialState(TutorialState.ShowEndDialog);
                }
                break;
                
            case TutorialState.ShowEndDialog:
                break;
        }
    }
    
    /// <summary>
    /// Swaps the visible hints. Passing null only hides the current group. The truth test below
    /// uses Unity's object check, which is false for destroyed objects as well as for null.
    /// </summary>
    public void ShowTutorialGroup(InGameTutorialGroup group)
    {
        if (m_currentTutorialGroup)
        {
            // The whole previous hierarchy is deactivated. For the new group, only its info
            // windows and arrows are touched below; its own root is not reactivated here.
            m_currentTutorialGroup.gameObject.SetActiveRecursively(false);
        }

        m_currentTutorialGroup = group;
        
        if (m_currentTutorialGroup != null)
        {
            foreach (InGameTutorialInfoWindow infoWindow in m_currentTutorialGroup.m_infoWindows)
            {
                infoWindow.ShowWindow(false);
            }
        
            foreach (PackedSprite arrow in m_currentTutorialGroup.m_arrows)
            {
                arrow.gameObject.SetActiveRecursively(true);
            }
        }
    }

}
