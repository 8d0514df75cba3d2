/*
 * Runs one beach customer's cycle of resting, asking for a service and leaving, on top of
 * GameModeCustomer and the customer it holds in m_customer. Arriving at a station or finishing a
 * service puts the customer into Satisfied with a random countdown. When the countdown ends,
 * Update picks a random request allowed by the station type, the per-visit limits and the game
 * mode's caps on open requests, then switches to Waiting and shows a balloon.
 * CanCharacterPerformThisServiceAtThisTime allows a service based on what the serving character
 * carries, and JustCompletedServiceAtStation uses up that same item, raises satisfaction and
 * closes the request. Every frame Update also checks the satisfaction controller created in Awake,
 * and the customer leaves once it reaches 1 or drops to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModeDestinationBeachCustomer : GameModeCustomer
{
    /// <summary>
    /// Created from the game mode's prefab and parented to this customer in Awake. Update reads it
    /// for the leave decision, each completed service raises it, and OnDestroy clears it.
    /// </summary>
    SatisfactionController  m_satisfactionController = null;

    /// <summary>
    /// Only Satisfied does work in Update's switch. Leaving turns off the satisfaction checks at
    /// the bottom of Update, and Waiting is required by the suntan-turn branch of
    /// JustCompletedServiceAtStation.
    /// </summary>
    State m_state = State.None;
    /// <summary>
    /// Seconds left before Update looks for a new request. It is refilled with a random value from
    /// the decision or pool range whenever the customer becomes Satisfied or finds nothing to ask
    /// for.
    /// </summary>
    float m_satisfiedTimer = 0.0f;

    /// <summary>
    /// Which way the customer lies on a beach mat. It is set to OnBack on arrival at a BeachMat and
    /// toggled by each completed suntan turn.
    /// </summary>
    SunTanFlipStateType m_sunTanFlipState = SunTanFlipStateType.OnBack;

    /// <summary>
    /// Being public, these fields are serialized by Unity and can be set per prefab. Each min/max
    /// pair goes to the float Random.Range, which can return either bound; for example, 2 and 5
    /// give a wait anywhere from 2 to 5 seconds.
    /// </summary>
    public float        m_minCustomerDecisionTime;
    public float        m_maxCustomerDecisionTime;
    /// <summary>
    /// Added to satisfaction on every completed turn, food delivery or shell delivery. For example,
    /// 0.25 means four such services add 1.0 in total, the same size as the span between the two
    /// leave thresholds in Update.
    /// </summary>
    public float        m_serviceSatisfactionBoost;
    /// <summary>
    /// Used instead of the decision times when the customer reaches a pool it asked for, so a pool
    /// stay can have its own length.
    /// </summary>
    public float        m_minPoolTime;
    public float        m_maxPoolTime;

    /// <summary>
    /// JustArrivedAtStation resets both counts to 0 on every arrival. Update offers Food or
    /// SeaShell only while the count is below 1, so each is asked for at most once per station
    /// visit.
    /// </summary>
    int                 m_numFoodsReceivedAtThisStation = 0;
    int                 m_numSeaShellsReceivedAtThisStation = 0;
    /// <summary>
    /// This count is not reset on arrival, only in ObjectPoolReset. SuntanTurn therefore stops
    /// being offered once four turns have been received, across every beach mat the customer
    /// visits.
    /// </summary>
    int                 m_numSunTanTurnsReceived = 0;

    /// <summary>
    /// Update picks these when it makes a request. Both the permission check and the completion
    /// handler compare carried items against them, so the two agree on what counts as the right
    /// item.
    /// </summary>
    FoodPlateStation.FoodType            m_desiredFoodType;
    SeaShellStation.SeaShellType         m_desiredSeaShellType;

    //-------------------------------------------------------------

    public SatisfactionController        SatisfactionController { get { return m_satisfactionController; } set { m_satisfactionController = value; } }
    public SunTanFlipStateType           SunTanFlipState { get { return m_sunTanFlipState; } set { m_sunTanFlipState = value; } }

    //-------------------------------------------------------------

    enum State
    {
        /// <summary>
        /// The state before the first arrival at a station; Update's switch does nothing with it.
        /// </summary>
        None = 0,
        Satisfied,
        /// <summary>
        /// A request is open. The customer stays here until the service is completed or, for Suntan
        /// and Pool, until it reaches a station that satisfies the request.
        /// </summary>
        Waiting,
        /// <summary>
        /// While this holds, Update skips the satisfaction checks, so later frames don't repeat the
        /// leave handling.
        /// </summary>
        Leaving
    }

    public enum SunTanFlipStateType
    {
        OnBack = 0,
        OnFront
    }

    //-------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();

        // The current screen's game mode must be a GameModeDestinationBeach; otherwise this
        // explicit cast throws InvalidCastException.
        GameModeDestinationBeach gameMode = (GameModeDestinationBeach)ScreenManager.Instance.CurrentScreen.GameMode;

        GameObject satisfactionControllerObject = (GameObject)Instantiate(gameMode.m_satisfactionControllerPrefab);
        // Parenting makes the satisfaction display follow the customer. The local position sets it
        // 20 units along the customer's local Y and Z axes.
        satisfactionControllerObject.transform.parent = this.transform;
        satisfactionControllerObject.transform.localPosition = new Vector3(0.0f, 20.0f, 20.0f);
        m_satisfactionController = satisfactionControllerObject.GetComponent<SatisfactionController>();

        m_state = State.None;
    }

    //-------------------------------------------------------------

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Dropping the reference keeps later calls such as ObjectPoolReset from reaching the
        // controller, since they check for null first.
        m_satisfactionController = null;
    }

    //-------------------------------------------------------------

    public void Update()
    {
        // Only Satisfied needs per-frame work in this switch. The leave checks after it run in
        // every state except Leaving.
        switch (m_state)
        {
        case State.Satisfied:
            {
                // Counts down by frame time. For example, a timer of 3.4 at a steady 60 fps lasts
                // about 204 frames before the request logic below runs.
                m_satisfiedTimer -= Time.deltaTime;
                if (m_satisfiedTimer <= 0.0f)
                {
                    // do we have another service to request?
                    Station station = m_customer.CurrentStation;
                    // With no current station the timer is not refilled, so this check repeats
                    // every frame until the customer has a station.
                    if (station != null)
                    {
                        // A null game mode returns out of Update completely, which also skips the
                        // satisfaction checks for that frame.
                        GameModeDestinationBeach gameMode = (GameModeDestinationBeach)ScreenManager.Instance.CurrentScreen.GameMode;

                        // Make sure we have enough to go on
                        if (gameMode == null)
                            return;

                        // Query the available services
                        int numFoodRequestsInProgress = 0;
                        int numSuntanTurnRequestsInProgress = 0;
                        int numSuntanRequestsInProgress = 0;
                        int numPoolRequestsInProgress = 0;
                        int numSeaShellRequestsInProgress = 0;

                        // Counts only other customers who sit at a station and want something.
                        // This lets the game mode's m_max...Requests caps limit how many of each
                        // request are open at once.
                        List<Customer> activeCustomerList = CharacterManager.ActiveCustomers;
                        foreach (Customer tempCustomer in activeCustomerList)
                        {
                            // The customer itself is skipped, since its own request is about to be
                            // replaced.
                            if (tempCustomer == m_customer)
                                continue;

                            // Skip customers that aren't seeking services
                            if (tempCustomer.CurrentStation == null)
                                continue;
                            if (tempCustomer.DesiredService == ServicesManager.ServiceType.None)
                                continue;

                            if (tempCustomer.DesiredService == ServicesManager.ServiceType.Food)
                            {
                                numFoodRequestsInProgress++;
                            }
                            else if (tempCustomer.DesiredService == ServicesManager.ServiceType.Suntan)
                            {
                                numSuntanRequestsInProgress++;
                            }
                            else if (tempCustomer.DesiredService == ServicesManager.ServiceType.Pool)
                            {
                                numPoolRequestsInProgress++;
                            }
                            else if (tempCustomer.DesiredService == ServicesManager.ServiceType.SeaShell)
                            {
                                numSeaShellRequestsInProgress++;
                            }
                            else if (tempCustomer.DesiredService == ServicesManager.ServiceType.SuntanTurn)
                            {
                                numSuntanTurnRequestsInProgress++;
                            }
                        }

                        // Create a list of the services that are possible
                        List<ServicesManager.ServiceType> tempServiceList = new List<ServicesManager.ServiceType>();

                        // The possible requests depend on the station type. Any other type leaves
                        // the list empty, and the timer is simply refilled below.
                        if (station.Type == Station.StationType.BeachMat)
                        {
                            // SuntanTurn is offered only on a beach mat, only until four turns
                            // have been received, and only while fewer than
                            // m_maxSuntanTurnRequests other customers wait for one. For example,
                            // with a cap of 2 and two others already waiting, it is left out.
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.SuntanTurn) == true && m_numSunTanTurnsReceived < 4 && numSuntanTurnRequestsInProgress < gameMode.m_maxSuntanTurnRequests)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.SuntanTurn);
                            }
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Food) == true && numFoodRequestsInProgress < gameMode.m_maxFoodRequests && m_numFoodsReceivedAtThisStation < 1)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Food);
                            }
                            // Pool has no per-visit limit, only the cap on open requests.
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Pool) == true && numPoolRequestsInProgress < gameMode.m_maxPoolRequests)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Pool);
                            }
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.SeaShell) == true && numSeaShellRequestsInProgress < gameMode.m_maxSeaShellRequests && m_numSeaShellsReceivedAtThisStation < 1)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.SeaShell);
                            }
                        }
                        else if (station.Type == Station.StationType.BeachUmbrella)
                        {
                            // From an umbrella the customer can ask for Suntan, which its balloon
                            // shows as a move to a beach mat. This entry is checked against the
                            // SuntanTurn availability flag and the Suntan cap.
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.SuntanTurn) == true && numSuntanRequestsInProgress < gameMode.m_maxSuntanRequests)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Suntan);
                            }
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Food) == true && numFoodRequestsInProgress < gameMode.m_maxFoodRequests && m_numFoodsReceivedAtThisStation < 1)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Food);
                            }
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Pool) == true && numPoolRequestsInProgress < gameMode.m_maxPoolRequests)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Pool);
                            }
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.SeaShell) == true && numSeaShellRequestsInProgress < gameMode.m_maxSeaShellRequests && m_numSeaShellsReceivedAtThisStation < 1)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.SeaShell);
                            }
                        }
                        else if (station.Type == Station.StationType.Pool)
                        {
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.SuntanTurn) == true && numSuntanRequestsInProgress < gameMode.m_maxSuntanRequests)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Suntan);
                            }
                            // A pool offers only Suntan and Food, so neither Pool nor SeaShell is
                            // requested while the customer is there.
                            if (ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Food) == true && numFoodRequestsInProgress < gameMode.m_maxFoodRequests && m_numFoodsReceivedAtThisStation < 1)
                            {
                                tempServiceList.Add(ServicesManager.ServiceType.Food);
                            }
                        }

                        // Choose a random service from the list
                        if (tempServiceList.Count > 0)
                        {
                            // The integer Random.Range excludes its upper bound, so with three
                            // entries the index is 0, 1 or 2, each equally likely.
                            int randomServiceIndex = Random.Range(0, tempServiceList.Count);
                            ServicesManager.ServiceType serviceType = tempServiceList[randomServiceIndex];

                            // Clearing first makes the new request replace any earlier one instead
                            // of adding to it.
                            m_customer.ClearDesiredServices();
                            m_customer.AddDesiredService(serviceType);

                            m_state = State.Waiting;

                            // Determine what type of food to request
                            if (serviceType == ServicesManager.ServiceType.Food)
                            {
                                // Coconut is the only food ever requested, which matches the
                                // coconut balloon below.
                                m_desiredFoodType = FoodPlateStation.FoodType.Coconut;
                            }

                            // Determine what type of sea shell to request
                            if (serviceType == ServicesManager.ServiceType.SeaShell)
                            {
                                // The integer range gives 0 to 2, cast to the shell enum. The
                                // balloon switch falls back to the first shell image for any value
                                // it does not list.
                                m_desiredSeaShellType = (SeaShellStation.SeaShellType)Random.Range(0, 3);
                            }

                            // Determine if we should work the booth, or we should move to another station
                            if (serviceType == ServicesManager.ServiceType.Food || 
                                serviceType == ServicesManager.ServiceType.SeaShell ||
                                serviceType == ServicesManager.ServiceType.SuntanTurn || 
                                station.SatisfiesService(serviceType))
                            {
                                // Food, shells and turns are brought to the customer where it is.
                                // Suntan and Pool are served here only if this station satisfies
                                // them; otherwise the customer is flagged to be moved, and that
                                // flag is also passed to ShowBalloon.
                                m_customer.WaitingForServiceAtStation = true;
                                m_customer.WaitingToMoveToAnotherStation = false;
                            }
                            else
                            {
                                m_customer.WaitingForServiceAtStation = false;
                                m_customer.WaitingToMoveToAnotherStation = true;
                            }

                            // Lets the player pick this customer while the request is open. Each
                            // branch below that ends a request sets it back to false.
                            m_customer.IsHighlightable = true;

                            // Show the desired item in a balloon
                            BalloonController.BalloonType balloonType = BalloonController.BalloonType.None;

                            switch (serviceType)
                            {
                            case ServicesManager.ServiceType.Food:          balloonType = BalloonController.BalloonType.Request_FoodPlate_Coconut;     break;
                            case ServicesManager.ServiceType.SuntanTurn:          balloonType = BalloonController.BalloonType.Request_Flip;     break;
                            case ServicesManager.ServiceType.Suntan:        balloonType = BalloonController.BalloonType.MoveTo_BeachMat;               break;
                            case ServicesManager.ServiceType.Pool:        balloonType = BalloonController.BalloonType.MoveTo_Pool;               break;
                            case ServicesManager.ServiceType.SeaShell:
                                switch (m_desiredSeaShellType)
                                {
                                    case SeaShellStation.SeaShellType.Type1:    balloonType = BalloonController.BalloonType.Request_SeaShell_01;       break;
                                    case SeaShellStation.SeaShellType.Type2:    balloonType = BalloonController.BalloonType.Request_SeaShell_02;       break;
                                    case SeaShellStation.SeaShellType.Type3:    balloonType = BalloonController.BalloonType.Request_SeaShell_03;       break;
                                    default:    balloonType = BalloonController.BalloonType.Request_SeaShell_01;       break;
                                }
                                break;
                            }

                            // The second argument tells the balloon whether the request means
                            // moving to another station rather than being served here.
                            m_customer.BalloonController.ShowBalloon(balloonType, m_customer.WaitingToMoveToAnotherStation);
                        }
                        else
                        {
                            // Nothing could be requested, so the customer keeps resting and tries
                            // again after a new random wait.
                            m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
                        }
                    }
                }
            }
            break;
        }

        // Runs every frame in every state except Leaving, and only while the customer has a
        // station. Reaching 1 or more is checked before dropping to 0 or less, so it wins if both
        // could apply.
        if (m_state != State.Leaving && m_customer.CurrentStation != null)
        {
            // If we are content, move on to our next destination
            if (m_satisfactionController.Satisfaction >= 1.00f)
            {
                // Wait for customers to leave
                m_state = State.Leaving;

                // Forces the customer's brain straight into LeaveAgency from its current station.
                // This call passes 0.0f where the unhappy path below passes null.
                m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, 0.0f);

                // Destroy the bubble UI thing
                m_satisfactionController.Hide();

                // Give the customer a 5 star rating
                m_satisfactionController.GainSatisfaction(1, m_customer);

                DestinationScreen destinationScreen = (DestinationScreen)ScreenManager.Instance.CurrentScreen;
                // Counts the customer as served in the destination's top bar. The cast requires
                // the current screen to be a DestinationScreen.
                destinationScreen.DestinationRoot.m_destinationTopInterfaceBar.AddCustomerServed();
            }
            // If we are not happy, we leave
            // If we run out of satisfaction, the customer leaves
            else if (m_satisfactionController.Satisfaction <= 0.0f)
            {
                // Wait for the customer to leave
                m_state = State.Leaving;

                m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, null);

                // Destroy the bubble UI thing
                m_satisfactionController.Hide();

                DestinationScreen destinationScreen = (DestinationScreen)ScreenManager.Instance.CurrentScreen;
                // Counts the customer as lost, passing its GameObject to the top bar.
                destinationScreen.DestinationRoot.m_destinationTopInterfaceBar.AddCustomerLost(m_customer.gameObject);
            }
        }
    }

    //-------------------------------------------------------------

    public void ObjectPoolReset()
    {
        // Only the suntan-turn count is reset here; the per-station food and shell counts are
        // reset on every arrival instead.
        m_numSunTanTurnsReceived = 0;

        if (m_satisfactionController != null)
        {
            // Checked for null because OnDestroy clears this reference.
            m_satisfactionController.ObjectPoolReset();
        }
    }

    //-------------------------------------------------------------

    public override void JustArrivedAtStation(Station station)
    {
        // Track if the player visited the pool
        if (Game.CurrentLocation == Global.LocationType.Location2 && Game.CurrentFlightDestination == Global.FlightDestinationType.Hawaii && TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy13_Location02_PoolParty) == false)
        {
            // Pool trophy: at Location2 for Hawaii, a customer arriving at any station while no
            // pool station is free for customers unlocks it. The IsTrophyUnlocked test keeps this
            // from repeating.
            Station poolStation = StationManager.Instance.FindAvailableStationOfType(Station.StationType.Pool, Character.CharacterType.Customer);
            if (poolStation == null)
            {
                TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy13_Location02_PoolParty);
            }
        }

        // The per-visit limits restart on every arrival, so the customer can again ask for one
        // food and one shell at the new station.
        m_numFoodsReceivedAtThisStation = 0;
        m_numSeaShellsReceivedAtThisStation = 0;

        if (station.Type == Station.StationType.BeachMat)
        {
            // On a beach mat the customer always starts on its back; at other stations the flip
            // state is left as it was.
            m_sunTanFlipState = SunTanFlipStateType.OnBack;
        }

        // A customer arriving with no request just settles in: the balloon is hidden, the flags
        // are cleared and the decision countdown starts.
        if (m_customer.DesiredService == ServicesManager.ServiceType.None)
        {
            if (m_customer.BalloonController != null)
            {
                m_customer.BalloonController.HideBalloon();
            }

            m_customer.WaitingToMoveToAnotherStation = false;
            m_customer.WaitingForServiceAtStation = false;
            m_customer.IsHighlightable = false;

            m_state = State.Satisfied;
            m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);

            if (m_satisfactionController != null)
            {
                m_satisfactionController.Show();
            }
        }
        // If a customer's requesting a service, we might have visited the proper place
        else if (m_customer.DesiredService == ServicesManager.ServiceType.Pool &&
            station.Type == Station.StationType.Pool)
        {
            if (m_customer.BalloonController != null)
            {
                m_customer.BalloonController.HideBalloon();
            }

            // ClearDesiredServices followed by AddDesiredService(None) ends the request. Arriving
            // alone does not raise satisfaction, unlike a completed service.
            m_customer.ClearDesiredServices();
            m_customer.AddDesiredService(ServicesManager.ServiceType.None);

            m_customer.WaitingToMoveToAnotherStation = false;
            m_customer.WaitingForServiceAtStation = false;
            m_customer.IsHighlightable = false;

            m_state = State.Satisfied;

            // A pool visit the customer asked for uses the pool range instead of the decision
            // range. For example, a min of 10 and a max of 20 keep it resting 10 to 20 seconds
            // before Update looks for a new request.
            m_satisfiedTimer = Random.Range(m_minPoolTime, m_maxPoolTime);

            if (m_satisfactionController != null)
            {
                m_satisfactionController.Show();
            }
        }
        // If the station matches their desire, we are satisfied
        else if (station.SatisfiesService(m_customer.DesiredService))
        {
            if (m_customer.BalloonController != null)
            {
                m_customer.BalloonController.HideBalloon();
            }

            m_customer.ClearDesiredServices();
            m_customer.AddDesiredService(ServicesManager.ServiceType.None);

            m_customer.WaitingToMoveToAnotherStation = false;
            m_customer.WaitingForServiceAtStation = false;
            m_customer.IsHighlightable = false;

            m_state = State.Satisfied;

            // Any other station that satisfies the request, such as a beach mat for Suntan, ends
            // it the same way but with the normal decision wait. If none of the three cases match,
            // the request and state stay unchanged.
            m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);

            if (m_satisfactionController != null)
            {
                m_satisfactionController.Show();
            }
        }
    }

    //-------------------------------------------------------------

    public override void JustCompletedServiceAtStation(ServicesManager.ServiceType serviceType, Customer customer)
    {
        // Carried items are searched on the player from CharacterManager, not on the customer
        // argument.
        Player player = CharacterManager.Player;

        GameModeDestinationBeach gameMode = (GameModeDestinationBeach)ScreenManager.Instance.CurrentScreen.GameMode;

        // This branch depends on the customer's own open request and the Waiting state, not on the
        // serviceType argument, so a turn counts only while one was actually requested.
        if (m_customer.DesiredService == ServicesManager.ServiceType.SuntanTurn && m_state == State.Waiting)
        {
            AudioManager.Instance.Play(gameMode.m_sunTanTurnAudioClip, m_customer.transform);

            m_numSunTanTurnsReceived++;

            // Each turn toggles the flip state and plays a motion. For example, four turns in a
            // row on one mat starting OnBack go OnFront, OnBack, OnFront and end OnBack.
            if (m_sunTanFlipState == SunTanFlipStateType.OnBack)
            {
                m_sunTanFlipState = SunTanFlipStateType.OnFront;

                m_customer.MotionController.ChangeState("TurnFrontToBack");
            }
            else
            {
                m_sunTanFlipState = SunTanFlipStateType.OnBack;

                m_customer.MotionController.ChangeState("TurnBackToFront");
            }

            // Satisfaction rises here, and Update compares it with 1 on its next run.
            m_satisfactionController.Satisfaction += m_serviceSatisfactionBoost;

            if (m_customer.BalloonController != null)
            {
                m_customer.BalloonController.HideBalloon();
            }

            m_customer.ClearDesiredServices();
            m_customer.AddDesiredService(ServicesManager.ServiceType.None);

            if (m_satisfactionController != null)
            {
                m_satisfactionController.Show();
            }

            m_customer.WaitingToMoveToAnotherStation = false;
            m_customer.WaitingForServiceAtStation = false;
            m_customer.IsHighlightable = false;

            m_state = State.Satisfied;

            m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
        }
        // Check if the food plate is in the players hand that they are delivering
        else if (serviceType == ServicesManager.ServiceType.Food)
        {
            bool foundFoodPlate = false;
            // Only a plate of the desired type counts. It is dropped from the player's hands and
            // returned to the object pool, and the loop stops at the first match so only one plate
            // is used.
            List<GameObject> itemsBeingCarriedList = player.GetItemsBeingCarried();
            foreach (GameObject itemBeingCarried in itemsBeingCarriedList)
            {
                FoodPlateStation foodPlateStation = itemBeingCarried.GetComponent<FoodPlateStation>();
                if (foodPlateStation && foodPlateStation.FoodPlateType == m_desiredFoodType)
                {
                    player.DropItem(foodPlateStation.gameObject);
                    foundFoodPlate = true;

                    ObjectPoolManager.Instance.DestroyPooled(foodPlateStation.gameObject);
                    break;
                }
            }

            if (foundFoodPlate == false)
            {
                // Without a matching plate this call has no effect: satisfaction and state are
                // unchanged and the request stays open.
                return;
            }

            m_satisfactionController.Satisfaction += m_serviceSatisfactionBoost;

            if (m_customer.BalloonController != null)
            {
                m_customer.BalloonController.HideBalloon();
            }

            m_customer.ClearDesiredServices();
            m_customer.AddDesiredService(ServicesManager.ServiceType.None);

            if (m_satisfactionController != null)
            {
                m_satisfactionController.Show();
            }

            m_customer.WaitingToMoveToAnotherStation = false;
            m_customer.WaitingForServiceAtStation = false;
            m_customer.IsHighlightable = false;

            m_state = State.Satisfied;

            m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);

            // Marks food as received at this station, so Update won't offer it again until the
            // next arrival.
            m_numFoodsReceivedAtThisStation++;

            AudioManager.Instance.Play(gameMode.m_giveDrinkAudioClip, m_customer.transform);
        }
        else if (serviceType == ServicesManager.ServiceType.SeaShell)
        {
            bool foundSeaShell = false;
            List<GameObject> itemsBeingCarriedList = player.GetItemsBeingCarried();
            // Same search as for food, matching the shell type chosen in Update; the first
            // matching shell is dropped and returned to the pool.
            foreach (GameObject itemBeingCarried in itemsBeingCarriedList)
            {
                SeaShellStation shellStation = itemBeingCarried.GetComponent<SeaShellStation>();
                if (shellStation && shellStation.ShellType == m_desiredSeaShellType)
                {
                    player.DropItem(shellStation.gameObject);
                    foundSeaShell = true;

                    ObjectPoolManager.Instance.DestroyPooled(shellStation.gameObject);
                    break;
                }
            }

            if (foundSeaShell == false)
            {
                // As with food, no matching shell means nothing changes.
                return;
            }

            m_satisfactionController.Satisfaction += m_serviceSatisfactionBoost;

            if (m_customer.BalloonController != null)
            {
                m_customer.BalloonController.HideBalloon();
            }

            m_customer.ClearDesiredServices();
            m_customer.AddDesiredService(ServicesManager.ServiceType.None);

            if (m_satisfactionController != null)
            {
                m_satisfactionController.Show();
            }

            m_customer.WaitingToMoveToAnotherStation = false;
            m_customer.WaitingForServiceAtStation = false;
            m_customer.IsHighlightable = false;

            m_state = State.Satisfied;

            m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);

            m_numSeaShellsReceivedAtThisStation++;

            if (gameMode != null)
            {
                // The shell count is stored on the game mode, so it totals deliveries from all
                // customers. At Location3 for Brazil, the trophy unlocks once that total reaches
                // 10.
                gameMode.m_numSeaShellsGiven++;
                if (Game.CurrentLocation == Global.LocationType.Location3 &&
                    Game.CurrentFlightDestination == Global.FlightDestinationType.Brazil &&
                    gameMode.m_numSeaShellsGiven >= 10 &&
                    TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy21_Location03_CoastalCollector) == false)
                {
                    TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy21_Location03_CoastalCollector);
                }
            }
        }
    }

    //-------------------------------------------------------------

    public override bool CanCharacterPerformThisServiceAtThisTime(Character characterPerformingService, ServicesManager.ServiceType serviceType, Station station)
    {
        // Food needs the serving character to carry a plate of the desired type. Nothing is
        // removed here; the item is only looked for.
        if (serviceType == ServicesManager.ServiceType.Food)
        {
            bool foundFoodPlate = false;
            List<GameObject> itemsBeingCarriedList = characterPerformingService.GetItemsBeingCarried();
            foreach (GameObject itemBeingCarried in itemsBeingCarriedList)
            {
                FoodPlateStation foodPlateStation = itemBeingCarried.GetComponent<FoodPlateStation>();
                if (foodPlateStation && foodPlateStation.FoodPlateType == m_desiredFoodType)
                {
                    foundFoodPlate = true;
                    break;
                }
            }

            if (foundFoodPlate == false)
            {
                return false;
            }
        }
        else if (serviceType == ServicesManager.ServiceType.SeaShell)
        {
            // Shells need a carried shell of the desired type, the same test
            // JustCompletedServiceAtStation applies before using one up.
            bool foundSeaShell = false;
            List<GameObject> itemsBeingCarriedList = characterPerformingService.GetItemsBeingCarried();
            foreach (GameObject itemBeingCarried in itemsBeingCarriedList)
            {
                SeaShellStation shellStation = itemBeingCarried.GetComponent<SeaShellStation>();
                if (shellStation && shellStation.ShellType == m_desiredSeaShellType)
                {
                    foundSeaShell = true;
                    break;
                }
            }

            if (foundSeaShell == false)
            {
                return false;
            }
        }
        else if (serviceType == ServicesManager.ServiceType.SuntanTurn)
        {
            // A suntan turn needs empty hands; carrying any item blocks it.
            List<GameObject> itemsBeingCarriedList = characterPerformingService.GetItemsBeingCarried();
            if (itemsBeingCarriedList.Count > 0)
            {
                return false;
            }
        }


        // Reached for every other service type, and after a food or shell check that found a
        // matching item.
        return true;
    }
}
