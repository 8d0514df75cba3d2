/*
 * Defines the customer character: it decides which agency services it wants, records the services
 * it has had, and reacts when it arrives at a station or finishes a service there. Awake builds
 * the named brain states and a per-service probability table clamped to 100. It also creates the
 * optional patience and balloon controllers, and ObjectPoolReset clears the per-visit state when a
 * pooled customer is reused. ChooseWhichServicesToHave runs several simulated routes through
 * ChooseServiceSequence, which temporarily writes to m_hadServices, and restores that list
 * afterwards. It keeps the simulated services not yet had as the ordered desired queue.
 * JustCompletedService pops the front desire, records the finished service, plans again, then pays
 * and leaves, waits, heads to the cash station or waits to move.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Customer : Character
{
    /// <summary>
    /// Starting heart count applied in Awake and on every pool reset; it only matters when a
    /// patience controller exists.
    /// </summary>
    public int m_defaultNumPatienceHearts = 3;
    /// <summary>
    /// Passed to the patience controller together with the heart count each time the customer is
    /// reset.
    /// </summary>
    public float m_patienceDuration = 20.0f;
    
    public float m_customerAudioPitch = 1.0f;

    #region Brain States
    /// <summary>
    /// The string names given in Awake are the keys that SpawnedIn and JustCompletedService pass to
    /// ChangeState ("EnterAgency", "MoveToCashStation", "LeaveAgency"), so the names and those
    /// calls must stay matched.
    /// </summary>
    public CustomerBrainState_EnterAgency m_brainStateEnterAgency;
    public CustomerBrainState_MoveToStation m_brainStateMoveToStation;
    public CustomerBrainState_AtStation m_brainStateAtStation;
    public CustomerBrainState_BeingDragged m_brainStateBeingDragged;
    public CustomerBrainState_MoveToCashStation m_brainStateMoveToCashStation;
    public CustomerBrainState_LeaveAgency m_brainStateLeaveAgency;
    #endregion
    
    
    #region Emotion Types
    /// <summary>
    /// Percent chances (0 to 100) that a customer wants each service, read once in Awake. A value
    /// of zero or less removes the service from the table, and values above 100 are clamped to 100.
    /// Pay has no field and is fixed at 100.
    /// </summary>
    [System.Serializable]
    public class ServiceProbabilities {
        public float m_activities = 100.0f;
        public float m_brochure = 100.0f;
        public float m_flightMeal = 100.0f;
        public float m_date = 100.0f;
        public float m_flight = 100.0f;
        public float m_hotel = 100.0f;
        public float m_passport = 100.0f;
        public float m_tickets = 100.0f;
    }
    
    public ServiceProbabilities m_serviceProbabilities = new ServiceProbabilities();
    /// <summary>
    /// Built in Awake from m_serviceProbabilities and read only by WantsService. Changing
    /// m_serviceProbabilities after Awake has no effect on the table.
    /// </summary>
    Dictionary<ServicesManager.ServiceType, float> m_serviceProbabilitiesDictionary = null;
    
    /// <summary>
    /// None is -1, so Dislike, Neutral and Like take 0, 1 and 2, and Num equals the count of the
    /// three real values.
    /// </summary>
    public enum EmotionType
    {
        None = -1,
        Dislike,
        Neutral,
        Like,
        Num
    };
    
    /// <summary>
    /// One record of a service the customer received and how it went; GetPaymentValue prices each
    /// record by both fields.
    /// </summary>
    [System.Serializable]
    public struct HadService {
        public ServicesManager.ServiceType m_serviceType;
        public ServicesManager.ServiceResultType m_serviceResult;
    }
    #endregion
    
    
    #region Members
    /// <summary>
    /// Services already received. While ChooseWhichServicesToHave runs, it also holds simulated
    /// entries, which are removed before that method returns.
    /// </summary>
    List<HadService> m_hadServices;
    /// <summary>
    /// Ordered queue of services still wanted; index 0 is DesiredService and JustCompletedService
    /// removes it once served.
    /// </summary>
    List<ServicesManager.ServiceType> m_desiredServices;
    /// <summary>
    /// Set by JustArrivedAtStation and JustCompletedService as the alternative to
    /// m_waitingForServiceAtStation; either flag being set makes the customer highlightable.
    /// </summary>
    bool m_waitingToMoveToAnotherStation = false;
    bool m_waitingForServiceAtStation = false;
    /// <summary>
    /// When true, ChooseWhichServicesToHave does nothing and JustCompletedService does not pop the
    /// queue, so the queue changes only through ClearDesiredServices and AddDesiredService.
    /// </summary>
    bool m_overrideDefaultServices = false;
    Station m_currentStation;
    /// <summary>
    /// Lets JustArrivedAtStation grant a station's arrival hearts only when the customer arrives at
    /// a different station than last time.
    /// </summary>
    Station m_lastArrivalStation;
    #endregion
    
    
    #region Getters and setters
    /// <summary>
    /// Returns None when the queue is empty, for example before any planning has run.
    /// </summary>
    public ServicesManager.ServiceType DesiredService {
        get { return m_desiredServices.Count > 0 ? m_desiredServices[0] : ServicesManager.ServiceType.None; }
    }
    
    public bool WaitingToMoveToAnotherStation
    {
        get { return m_waitingToMoveToAnotherStation; }
        set { m_waitingToMoveToAnotherStation = value; }
    }
    
    public bool WaitingForServiceAtStation
    {
        get { return m_waitingForServiceAtStation; }
        set { m_waitingForServiceAtStation = value; }
    }
    
    public bool OverrideDefaultServices
    {
        get { return m_overrideDefaultServices; }
        set { m_overrideDefaultServices = value; }
    }
    #endregion
    
    #region UI Elements
    public GameObject m_microGamePortraitPrefab;
    public GameObject m_microGamePhotographPortraitPrefab;
    
    public GameObject m_patienceControllerPrefab;
    /// <summary>
    /// Created only in Career and CareerTutorial modes when the prefab is set, and null otherwise,
    /// so every use below checks for null.
    /// </summary>
    PatienceController m_patienceController;
    
    public GameObject m_balloonControllerPrefab;
    BalloonController m_balloonController;
    public BalloonController BalloonController {
        get { return m_balloonController; }
    }
    
    // Decides what the character should play when moving to the front of the queue
    public AudioClip m_selectAudioClip;
    public AudioClip m_deselectAudioClip;
    public AudioClip m_dislikeAudioClip;
    public AudioClip m_neutralAudioClip;
    public AudioClip m_likeAudioClip;
    #endregion
    
    #region Things that just get set
    /// <summary>
    /// When set, it decides CanCharacterPerformThisServiceAtThisTime; when null, every service is
    /// allowed.
    /// </summary>
    GameModeCustomer m_gameModeCustomer = null;
    public PatienceController PatienceController {
        get { return m_patienceController; }
    }
    
    public Station CurrentStation {
        get { return m_currentStation; }
        set { m_currentStation = value; }
    }
    
    public GameModeCustomer GameModeCustomer {
        get { return m_gameModeCustomer; }
        set { m_gameModeCustomer = value; }
    }
    #endregion

    #region Awake/Start/Destroy
    /// <summary>
    /// Order matters: base.Awake runs first because the brain states are built from
    /// m_brainController, and the lists must exist before the reset block at the end clears them.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        m_characterType = CharacterType.Customer;
        m_brainStateEnterAgency = new CustomerBrainState_EnterAgency("EnterAgency", m_brainController);
        m_brainStateMoveToStation = new CustomerBrainState_MoveToStation("MoveToStation", m_brainController);
        m_brainStateAtStation = new CustomerBrainState_AtStation("AtStation", m_brainController);
        m_brainStateBeingDragged = new CustomerBrainState_BeingDragged("BeingDragged", m_brainController);
        m_brainStateMoveToCashStation = new CustomerBrainState_MoveToCashStation("MoveToCashStation", m_brainController);
        m_brainStateLeaveAgency = new CustomerBrainState_LeaveAgency("LeaveAgency", m_brainController);
        
        // If no object has the CustomerPath tag, m_path keeps whatever value it had.
        GameObject pathTransform = GameObject.FindWithTag("CustomerPath");
        if (pathTransform != null)
            m_path = pathTransform.GetComponent<Path>();
        
        // Fill the service dictionary from the struct
        m_serviceProbabilitiesDictionary = new Dictionary<ServicesManager.ServiceType, float>();
        // Walks every ServiceType value. Values the switch does not name, such as None, keep a
        // probability of 0 and are skipped, so WantsService never picks them.
        foreach (ServicesManager.ServiceType serviceType in System.Enum.GetValues(typeof(ServicesManager.ServiceType)))
        {
            float probability = 0.0f;
            switch (serviceType) {
            case ServicesManager.ServiceType.Activities:
                probability = m_serviceProbabilities.m_activities;
                break;
            case ServicesManager.ServiceType.Brochure:
                probability = m_serviceProbabilities.m_brochure;
                break;
            case ServicesManager.ServiceType.FlightMeal:
                probability = m_serviceProbabilities.m_flightMeal;
                break;
            case ServicesManager.ServiceType.Date:
                probability = m_serviceProbabilities.m_date;
                break;
            case ServicesManager.ServiceType.Flight:
                probability = m_serviceProbabilities.m_flight;
                break;
            case ServicesManager.ServiceType.Hotel:
                probability = m_serviceProbabilities.m_hotel;
                break;
            case ServicesManager.ServiceType.Passport:
                probability = m_serviceProbabilities.m_passport;
                break;
            case ServicesManager.ServiceType.Tickets:
                probability = m_serviceProbabilities.m_tickets;
                break;
            case ServicesManager.ServiceType.Pay:
                probability = 100.0f;
                break;
            }
            
            // Leaving the entry out makes TryGetValue in WantsService return 0, which can never
            // beat a roll.
            if (probability <= 0.0f)
                continue;
            
            // Caps out-of-range inspector values, for example 150 becomes 100.
            probability = Mathf.Min(probability, 100.0f);
            
            m_serviceProbabilitiesDictionary.Add(serviceType, probability);
        }
        
        m_hadServices = new List<HadService>();
        m_desiredServices = new List<ServicesManager.ServiceType>();
        
        m_patienceController = null;
        // Patience hearts exist only in the career modes; in other modes every patience step below
        // is skipped.
        if (Game.GameModeType == Global.GameModeType.Career || Game.GameModeType == Global.GameModeType.CareerTutorial)
        {
            if (m_patienceControllerPrefab)
            {
                GameObject go = (GameObject)Instantiate(m_patienceControllerPrefab);
                go.transform.parent = this.transform;
                m_patienceController = go.GetComponent<PatienceController>();
                m_patienceController.Customer = this;
            }
        }
        
        m_balloonController = null;
        if (m_balloonControllerPrefab)
        {
            GameObject go = (GameObject)Instantiate(m_balloonControllerPrefab);
            go.transform.parent = this.transform;
            m_balloonController = go.GetComponent<BalloonController>();
            
            Platform.PlatformType type = Platform.GetPlatformType();
            // On the two iOS resolutions the balloon sits at height 168 with a 1.25 scale;
            // elsewhere it sits at 180 with its default scale.
            if (type == Platform.PlatformType.iOS_480x320 || type == Platform.PlatformType.iOS_960x640)
            {
                m_balloonController.transform.localPosition = new Vector3(0.0f, 168.0f, 0.0f);
                m_balloonController.DefaultLocalScale = new Vector3(1.25f, 1.25f, 1.0f);
            }
            else
            {
                m_balloonController.transform.localPosition = new Vector3(0.0f, 180.0f, 0.0f);
            }
        }
        
        // Sets the same per-visit values as ObjectPoolReset, except that the child controllers are
        // not reset here because they were just created.
        m_hadServices.Clear();
        m_desiredServices.Clear();
        
        if (m_patienceController != null)
        {
            // Must run after the controller is instantiated above, since only then is
            // m_patienceController non-null.
            m_patienceController.SetNumHeartsRemaining(m_defaultNumPatienceHearts);
            m_patienceController.SetPatienceDuration(m_patienceDuration);
        }
        
        m_waitingToMoveToAnotherStation = false;
        m_waitingForServiceAtStation = false;
        m_currentStation = null;
        m_lastArrivalStation = null;
        m_bonusMoney = 0;
    }

    /// <summary>
    /// Drops references to the brain states, controllers, prefabs and clips after the base
    /// teardown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        m_brainStateEnterAgency = null;
        m_brainStateMoveToStation = null;
        m_brainStateAtStation = null;
        m_brainStateBeingDragged = null;
        m_brainStateMoveToCashStation = null;
        m_brainStateLeaveAgency = null;
        
        m_path = null;
        m_serviceProbabilitiesDictionary = null;
        m_hadServices = null;
        m_desiredServices = null;
        
        m_patienceController = null;
        m_patienceControllerPrefab = null;
        
        m_balloonController = null;
        m_balloonControllerPrefab = null;
        
        m_microGamePortraitPrefab = null;
        m_microGamePhotographPortraitPrefab = null;
        
        m_selectAudioClip = null;
        m_deselectAudioClip = null;
        m_dislikeAudioClip = null;
        m_neutralAudioClip = null;
        m_likeAudioClip = null;
    }

    public override void Start()
    {
        base.Start();
    }
    #endregion
    
    #region Object pooling
    // ObjectPoolController uses this instead of Awake() or Start()
    public override void ObjectPoolReset()
    {
        base.ObjectPoolReset();
        
        // Restores only per-visit data; m_overrideDefaultServices and m_gameModeCustomer keep the
        // values they had before the reset.
        m_hadServices.Clear();
        m_desiredServices.Clear();
        
        if (m_patienceController != null)
        {
            m_patienceController.SetNumHeartsRemaining(m_defaultNumPatienceHearts);
            m_patienceController.SetPatienceDuration(m_patienceDuration);
        }
        
        m_waitingToMoveToAnotherStation = false;
        m_waitingForServiceAtStation = false;
        m_currentStation = null;
        // Pooled children are not re-created, so their own state is reset here instead.
        if (m_balloonController != null)
            m_balloonController.ObjectPoolReset();
        if (m_patienceController != null)
            m_patienceController.ObjectPoolReset();
        m_lastArrivalStation = null;
        m_bonusMoney = 0;
    }
    #endregion
    
    /// <summary>
    /// Starts idle and enters the agency by brain state name, which must match a state created in
    /// Awake.
    /// </summary>
    public override void SpawnedIn()
    {
        m_motionController.ChangeState("Idle");
        
        // Spawn into the game
        m_brainController.ChangeState("EnterAgency");
    }
    
    #region Services
    public void ChooseWhichServicesToHave(Station.StationType currentStationType)
    {
        // With the override set, the queue is managed from outside and is never replaced here.
        if (m_overrideDefaultServices) {
            return;
        }
        
        // First, run a few random "imaginary simulations" of what the customer in question
        // would have if all services were available to them. Somewhere in these
        // simulations there will be a result that is between the minimum and maximum
        // wallet size for this game - that's the one we keep.
        if (Game.GameModeType == Global.GameModeType.CareerTutorial) {
            return;
        }
        
        // Each of the five trials is a full random route from the current station to Pay.
        const int numSimulations = 5;
        int iter;
        float difference;
        
        float closestDifference = 999999.0f;
        // Midpoint of the wallet range, for example min 100 and max 300 give 200. It is the target
        // only while no trial has landed inside the range.
        float bestWalletValue = ServicesManager.CustomerWalletMin + ((ServicesManager.CustomerWalletMax - ServicesManager.CustomerWalletMin) * 0.5f);
        bool hadWalletValue = false;
        bool foundWalletValue = false;
        
        // Snapshot of what the customer had really received; each trial restarts from it so trials
        // don't build on each other's simulated services.
        List<Customer.HadService> savedHadServices = new List<Customer.HadService>();
        savedHadServices.Clear();
        foreach (Customer.HadService oldHadService in m_hadServices)
        {
            savedHadServices.Add(oldHadService);
        }
        
        for (iter = 0; iter < numSimulations; ++iter)
        {
            // Restore the "had services" so it can be re-rolled every time
            m_hadServices.Clear();
            foreach (Customer.HadService oldHadService in savedHadServices)
            {
                m_hadServices.Add(oldHadService);
            }
            
            // The returned value is the cost of every had service, including ones received before
            // this planning, not just the simulated ones.
            float newValue = (float)ChooseServiceSequence(currentStationType);
            
            // Found a wallet value that's within the agency's range?
            if (newValue >= ServicesManager.CustomerWalletMin && newValue <= ServicesManager.CustomerWalletMax)
            {
                foundWalletValue = true;
                
                // If a wallet value within the agency's range was already found in a previous
                // iteration, only take the new one half of the time
                if (hadWalletValue && UnityEngine.Random.Range(0.0f, 100.0f) < 50.0f) {
                    foundWalletValue = false;
                }
                
                // Must take note that we've found a walletValue within the agency's range
                hadWalletValue = true;
                
                if (foundWalletValue)
                {
                    // Clear complete list of desired services and refill it
                    m_desiredServices.Clear();
                    // The new queue is the trial's services that are not in the snapshot, in the
                    // order they were chosen. It ends with Pay unless Pay was already had.
                    foreach (Customer.HadService hadService in m_hadServices)
                    {
                        bool exists = false;
                        foreach (Customer.HadService oldHadService in savedHadServices)
                        {
                            if (oldHadService.m_serviceType == hadService.m_serviceType)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            m_desiredServices.Add(hadService.m_serviceType);
                        }
                    }
                }
            }
            else if (!hadWalletValue)
            {
                difference = Mathf.Abs(bestWalletValue - newValue);
                if (difference < closestDifference)
                {
                    closestDifference = difference;
                    // Clear complete list of desired services and refill it
                    m_desiredServices.Clear();
                    foreach (Customer.HadService hadService in m_hadServices)
                    {
                        bool exists = false;
                        foreach (Customer.HadService oldHadService in savedHadServices)
                        {
                            if (oldHadService.m_serviceType == hadService.m_serviceType)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            m_desiredServices.Add(hadService.m_serviceType);
                        }
                    }
                }
            }
        }
        
        // Restore the original hadServices, because ChooseServiceSequence() kind of required them
        // to be called in an intermediate state.
        m_hadServices.Clear();
        foreach (Customer.HadService oldHadService in savedHadServices)
        {
            m_hadServices.Add(oldHadService);
        }
    }
    
    /// <summary>
    /// Simulates a route. Each pick is recorded as a Like and moves the virtual station to the one
    /// that serves it, until Pay. Every pick made at Destination, Hotel or Tickets must pass
    /// WantsService, which refuses services already had. So each loop from there adds a new service
    /// or returns Pay, and the loop ends.
    /// </summary>
    public float ChooseServiceSequence(Station.StationType currentStationType)
    {
        bool done = false;	// as in, done choosing services
        while (!done)
        {
            ServicesManager.ServiceType chosenServiceType = ChooseNextServiceFromStation(currentStationType);
            SetHadService(chosenServiceType, ServicesManager.ServiceResultType.Like);
            switch (chosenServiceType)
            {
            case ServicesManager.ServiceType.Activities:
            case ServicesManager.ServiceType.Hotel:
                currentStationType = Station.StationType.Hotel;
                break;
            case ServicesManager.ServiceType.Brochure:
                currentStationType = Station.StationType.Brochure;
                break;
            case ServicesManager.ServiceType.FlightMeal:
            case ServicesManager.ServiceType.Flight:
                currentStationType = Station.StationType.Destination;
                break;
            case ServicesManager.ServiceType.Date:
            case ServicesManager.ServiceType.Passport:
                currentStationType = Station.StationType.Planning;
                break;
            case ServicesManager.ServiceType.Tickets:
                currentStationType = Station.StationType.Tickets;
                break;
            case ServicesManager.ServiceType.Pay:
                done = true;
                break;
            }
        }
        
        // Sums over all of m_hadServices, so the caller must have loaded the real history first.
        int walletValue = GetPaymentValue();
        return walletValue;
    }
    
    /// <summary>
    /// Any station type not listed, including cash, leads straight to Pay.
    /// </summary>
    public ServicesManager.ServiceType ChooseNextServiceFromStation(Station.StationType stationType)
    {
        switch (stationType) {
        case Station.StationType.Brochure:
            return ChooseNextServiceFromBrochureStation();
        case Station.StationType.Destination:
            return ChooseNextServiceFromDestinationStation();
        case Station.StationType.Hotel:
            return ChooseNextServiceFromHotelStation();
        case Station.StationType.Planning:
            return ChooseNextServiceFromPlanningStation();
        case Station.StationType.Tickets:
            return ChooseNextServiceFromTicketsStation();
        case Station.StationType.Waiting:
            return ChooseNextServiceFromWaitingStation();
        default:
            break;
        }
        return ServicesManager.ServiceType.Pay;
    }
    
    /// <summary>
    /// Checks Brochure, then Date, then Passport. Flight is the fallback and is returned without a
    /// WantsService roll.
    /// </summary>
    public ServicesManager.ServiceType ChooseNextServiceFromWaitingStation()
    {        
        if (WantsService(ServicesManager.ServiceType.Brochure))
            return ServicesManager.ServiceType.Brochure;
        if (WantsService(ServicesManager.ServiceType.Date))
            return ServicesManager.ServiceType.Date;
        if (WantsService(ServicesManager.ServiceType.Passport))
            return ServicesManager.ServiceType.Passport;
        return ServicesManager.ServiceType.Flight;
    }
    
    /// <summary>
    /// Same order as the waiting station minus Brochure, with Flight again as the unchecked
    /// fallback.
    /// </summary>
    public ServicesManager.ServiceType ChooseNextServiceFromBrochureStation()
    {        
        if (WantsService(ServicesManager.ServiceType.Date))
            return ServicesManager.ServiceType.Date;
        if (WantsService(ServicesManager.ServiceType.Passport))
            return ServicesManager.ServiceType.Passport;
        return ServicesManager.ServiceType.Flight;
    }
    
    /// <summary>
    /// Flight can only be chosen before FlightMeal has been had, and FlightMeal only after Flight.
    /// Then Hotel, Activities and Tickets are tried in that order, and Pay if none is wanted.
    /// </summary>
    public ServicesManager.ServiceType ChooseNextServiceFromDestinationStation()
    {
        if (!AlreadyHadService(ServicesManager.ServiceType.FlightMeal) && WantsService(ServicesManager.ServiceType.Flight))
            return ServicesManager.ServiceType.Flight;
        if (WantsService(ServicesManager.ServiceType.FlightMeal) && AlreadyHadService(ServicesManager.ServiceType.Flight))
            return ServicesManager.ServiceType.FlightMeal;
        if (WantsService(ServicesManager.ServiceType.Hotel))
            return ServicesManager.ServiceType.Hotel;
        if (WantsService(ServicesManager.ServiceType.Activities))
            return ServicesManager.ServiceType.Activities;
        if (WantsService(ServicesManager.ServiceType.Tickets))
            return ServicesManager.ServiceType.Tickets;
        return ServicesManager.ServiceType.Pay;
    }
    
    /// <summary>
    /// Date is offered only while Passport hasn't been had, so Date never follows Passport.
    /// </summary>
    public ServicesManager.ServiceType ChooseNextServiceFromPlanningStation()
    {
        if (!AlreadyHadService(ServicesManager.ServiceType.Passport) && WantsService(ServicesManager.ServiceType.Date))
            return ServicesManager.ServiceType.Date;
        if (WantsService(ServicesManager.ServiceType.Passport))
            return ServicesManager.ServiceType.Passport;
        return ServicesManager.ServiceType.Flight;
    }
    
    /// <summary>
    /// Hotel is offered only while Activities hasn't been had; then Activities, then Tickets, else
    /// Pay.
    /// </summary>
    public ServicesManager.ServiceType ChooseNextServiceFromHotelStation()
    {
        if (!AlreadyHadService(ServicesManager.ServiceType.Activities) && WantsService(ServicesManager.ServiceType.Hotel))
            return ServicesManager.ServiceType.Hotel;
        if (WantsService(ServicesManager.ServiceType.Activities))
            return ServicesManager.ServiceType.Activities;
        if (WantsService(ServicesManager.ServiceType.Tickets))
            return ServicesManager.ServiceType.Tickets;
        return ServicesManager.ServiceType.Pay;
    }
    
    public ServicesManager.ServiceType ChooseNextServiceFromTicketsStation()
    {
        if (WantsService(ServicesManager.ServiceType.Tickets))
            return ServicesManager.ServiceType.Tickets;
        return ServicesManager.ServiceType.Pay;
    }
    
    /// <summary>
    /// A service already had, unavailable, or served by no station is refused before any roll.
    /// Otherwise each call rolls again, so a 40% service is wanted on a roll of 25 and refused on a
    /// roll of 70.
    /// </summary>
    public bool WantsService(ServicesManager.ServiceType serviceType)
    {
        if (AlreadyHadService(serviceType))
            return false;
        
        if (!ServicesManager.IsServiceAvailable(serviceType))
            return false;
        
        if (!ServicesManager.DoesAnyStationSatisfyService(serviceType))
            return false;
        
        float probability = 0.0f;
        // A service missing from the table leaves the probability at 0, so the roll below always
        // fails.
        m_serviceProbabilitiesDictionary.TryGetValue(serviceType, out probability); 
        float randomValue = UnityEngine.Random.Range(0.0f, 100.0f);
        
        if (randomValue < probability)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Linear scan; the list holds at most one entry per service type because SetHadService skips
    /// duplicates.
    /// </summary>
    public bool AlreadyHadService(ServicesManager.ServiceType serviceType)
    {
        foreach (Customer.HadService hadService in m_hadServices)
        {
            if (hadService.m_serviceType == serviceType)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// The first result recorded for a type is kept and later calls for that type are ignored.
    /// </summary>
    public void SetHadService(ServicesManager.ServiceType serviceType, ServicesManager.ServiceResultType serviceResult)
    {
        if (!AlreadyHadService(serviceType))
        {
            HadService hadService;
            hadService = new HadService();
            
            hadService.m_serviceType = serviceType;
            hadService.m_serviceResult = serviceResult;
            m_hadServices.Add(hadService);
        }
    }
    
    /// <summary>
    /// Each entry is priced by its type and its result; an empty history gives 0.
    /// </summary>
    public int GetPaymentValue()
    {
        int walletValue = 0;
        foreach (Customer.HadService hadService in m_hadServices)
        {
            walletValue += ServicesManager.GetServiceCost(hadService.m_serviceType, hadService.m_serviceResult);
        }
        return walletValue;
    }
    #endregion
    
    /// <summary>
    /// Shows the balloon for the current front desire, then marks the customer as either waiting to
    /// be served here or waiting to move.
    /// </summary>
    public void JustArrivedAtStation(Station station)
    {
        if (m_balloonController != null)
            m_balloonController.ShowBalloon(this.DesiredService, station);
        
        WaitingForServiceAtStation = false;
    
        WaitingToMoveToAnotherStation = false;
        if (station.SatisfiesService(this.DesiredService))
        {
            WaitingForServiceAtStation = true;
        }
        else
        {
            WaitingToMoveToAnotherStation = true;
        }
        
        // Add excitement when the customer first gets in queue
        if (station.Type == Station.StationType.Waiting && m_patienceController != null) {
            m_patienceController.AddInitialExcitement();
        }
        
        IsHighlightable = false;
        if (WaitingToMoveToAnotherStation || WaitingForServiceAtStation)
        {
            IsHighlightable = true;
        }
        
        if (station != null) {
            station.CustomerJustArrivedAtThisStation(this);
        }
        
        // Arrival hearts are given only when this station differs from the previous arrival, so
        // coming back to the same station grants nothing. Hearts and excitement are added first,
        // frozen hearts are then cleared, and the station's frozen hearts are added last.
        if (station != m_lastArrivalStation)
        {
            m_lastArrivalStation = station;
            if (m_patienceController != null)
            {
                if (station.NumArrivalExcitementHeartsToAdd > 0)
                {
                    m_patienceController.GainHeartsOnly(station.NumArrivalExcitementHeartsToAdd);
                    m_patienceController.AddExcitement(station.NumArrivalExcitementHeartsToAdd);
                }
                m_patienceController.RemoveAllFrozenHearts();
                if (station.NumArrivalFrozenHeartsToAdd > 0)
                {
                    m_patienceController.AddFrozenHeart(station.NumArrivalFrozenHeartsToAdd);
                }
            }
        }
    }
    
    /// <summary>
    /// Pops the served desire before planning again, so the new plan starts from a history that
    /// already includes this service.
    /// </summary>
    public void JustCompletedService(ServicesManager.ServiceType serviceType, Station station)
    {
        if (!m_overrideDefaultServices && m_desiredServices.Count > 0) {
            m_desiredServices.RemoveAt(0);
        }
        
        SetHadService(serviceType, ServicesManager.ServiceResultType.Like);
        // Plans from this station's type so the next desire follows on from where the customer
        // stands; it returns early in the tutorial and when the override is set.
        ChooseWhichServicesToHave(station.Type);
        
        if (m_balloonController != null)
            m_balloonController.ShowBalloon(this.DesiredService, station);
        
        if (m_patienceController != null)
            m_patienceController.Show(station.m_patienceHeartsPosition);
        
        WaitingForServiceAtStation = false;
        WaitingToMoveToAnotherStation = false;
        
        // Payment is the summed cost of all had services plus BonusMoney. For example, costs 30
        // and 20 with a bonus of 5 add 55. The floating text is raised 40 units for each customer
        // this station has served.
        if ( serviceType == ServicesManager.ServiceType.Pay )
        {
            // Casts the current screen to InGameScreen, so paying is only valid while an in-game
            // screen is showing.
            InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
            
            int addMoneyValue = GetPaymentValue() + BonusMoney;
            if (addMoneyValue > 0)
            {
                // Increment the total score
                inGameRoot.m_inGameTopInterfaceBar.AddToScore(addMoneyValue);
                
                BaseGameScreen baseGameScreen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;
                baseGameScreen.AddFloatingMoneyText(this, addMoneyValue, station.NumCustomersServed * new Vector3(0.0f, 40.0f, 0.0f));
            }
            
            inGameRoot.m_inGameTopInterfaceBar.AddCustomerServed();

            // Leaving with 5 or more hearts adds a 0.5 second delay for both the leave and the
            // player's next service, and extends the streak. Any other exit sets the streak back
            // to 0.
            if (m_patienceController != null && m_patienceController.HeartsRemaining >= 5)
            {
                CharacterManager.Player.PerformServiceDelay = 0.5f;
                this.BrainController.ChangeState("LeaveAgency", station, 0.5f);
                
                CharacterManager.Player.CustomerMaxPatienceStreak++;
            }
            else
            {
                this.BrainController.ChangeState("LeaveAgency", station);
                
                CharacterManager.Player.CustomerMaxPatienceStreak = 0;
            }
        }
        else if (station.SatisfiesService(this.DesiredService))
        {
            WaitingForServiceAtStation = true;
        }
        else if (this.DesiredService == ServicesManager.ServiceType.Pay)
        {
            this.BrainController.ChangeState("MoveToCashStation", station);
        }
        else
        {
            WaitingToMoveToAnotherStation = true;
        }
        
        IsHighlightable = false;
        if (WaitingToMoveToAnotherStation || WaitingForServiceAtStation)
        {
            IsHighlightable = true;
        }
        
        // The station is told last, after the flags and highlight state are final.
        if (station != null) {
            station.JustCompletedServiceOnCustomerThisStation(serviceType, this);
        }
    }
    
    #region Touches
    /// <summary>
    /// The station is highlighted only while the customer can be highlighted, but MouseExit always
    /// clears the station's highlight.
    /// </summary>
    public void MouseEnter()
    {
        Highlight(true);
        if (m_currentStation != null && IsHighlightable) {
            m_currentStation.Highlight(true);
        }
    }
    
    public void MouseExit()
    {
        Highlight(false);
        if (m_currentStation != null) {
            m_currentStation.Highlight(false);
        }
    }
    #endregion
    
    public void ClearDesiredServices()
    {
        m_desiredServices.Clear();
    }
    
    /// <summary>
    /// Used with ClearDesiredServices to build the queue by hand, normally together with
    /// m_overrideDefaultServices so that planning does not overwrite it.
    /// </summary>
    public void AddDesiredService(ServicesManager.ServiceType serviceType)
    {
        m_desiredServices.Add(serviceType);
    }

    /// <summary>
    /// Added to the payment when Pay completes; Awake and pool resets set it back to 0.
    /// </summary>
    int m_bonusMoney = 0;
    public int BonusMoney {
        get { return m_bonusMoney; }
        set { m_bonusMoney = value; }
    }

    /// <summary>
    /// Asks the game mode customer, if one is set, whether this service can be done now; otherwise
    /// it answers true.
    /// </summary>
    public bool CanCharacterPerformThisServiceAtThisTime(Character characterPerformingService, ServicesManager.ServiceType serviceType, Station station)
    {
        if (m_gameModeCustomer != null)
        {
            return m_gameModeCustomer.CanCharacterPerformThisServiceAtThisTime(characterPerformingService, serviceType, station);
        }
        return true;
    }
}
