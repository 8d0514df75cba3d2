/*
 * Runs one food-destination customer through a per-frame state machine. After the customer reaches
 * a food table and a short decision delay passes, it asks once for the menu (if that service is
 * available) and then for each food in a sequence built by ChooseFoodSequence, showing a request
 * balloon and waiting. Each completed service raises satisfaction and restarts the Satisfied
 * countdown; a food service also attaches the served plate and may start a repeating eat motion.
 * Update sends the customer away once satisfaction reaches 1 or falls to 0, and reports the
 * customer to the top bar as served or lost. Dish counters used for trophies live on the shared
 * GameModeDestinationFood instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModeDestinationFoodCustomer : GameModeCustomer
{
	/// <summary>
	/// Satisfied counts down to the next request, Waiting holds while a balloon is shown, and
	/// Leaving stops the satisfaction checks in Update; None is the state before the customer
	/// reaches a food table.
	/// </summary>
	enum State
	{
		None = 0,
		Satisfied,
		Waiting,
		Leaving
	}
	
	SatisfactionController m_satisfactionController;
	State m_state;
	/// <summary>
	/// Seconds left in Satisfied before the next request is chosen.
	/// </summary>
	float m_satisfiedTimer;
	public float m_minCustomerDecisionTime;
	public float m_maxCustomerDecisionTime;
	public float m_serviceSatisfactionBoost;
	bool m_hasSeenMenu;
	/// <summary>
	/// Dish currently requested; carried plates are matched against it both when checking whether
	/// food can be served and when it is served.
	/// </summary>
	FoodPlateStation.FoodType m_desiredFoodType;
	/// <summary>
	/// Index into m_foodSequence of the next dish to request; it advances only when a matching
	/// plate is delivered.
	/// </summary>
	int m_nextFoodIndex;
	List<FoodPlateStation.FoodType> m_foodSequence;
	/// <summary>
	/// Served plate parented to this customer; RemoveCurrentFoodPlate hands it back to the object
	/// pool.
	/// </summary>
	FoodPlateStation m_currentFoodPlate;
	bool m_isEatingFood;
	/// <summary>
	/// Countdown until the eat motion is replayed.
	/// </summary>
	float m_isEatingFoodTimer;

	public override void Awake()
	{
		base.Awake();
		m_state = State.None;
		m_desiredFoodType = FoodPlateStation.FoodType.None;
		m_hasSeenMenu = false;
		m_nextFoodIndex = 0;
		m_foodSequence = null;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_satisfactionController = null;
		m_foodSequence = null;
		m_currentFoodPlate = null;
	}

	public void Update()
	{
		switch(m_state)
		{
		case State.Satisfied:
		{
			// The countdown runs only in Satisfied; Waiting ends through
			// JustCompletedServiceAtStation, not here.
			m_satisfiedTimer -= Time.deltaTime;
			if(m_satisfiedTimer <= 0.0f)
			{
				Station station = m_customer.CurrentStation;
				if(null != station)
				{
					GameModeDestinationFood gameMode = ((GameModeDestinationFood)ScreenManager.Instance.CurrentScreen.GameMode);
					if(null == gameMode)
					{
						return;
					}

					ServicesManager.ServiceType desiredService = ServicesManager.ServiceType.None;
					// The menu is requested at most once, until a completed menu service sets
					// m_hasSeenMenu; every request after that is for food.
					if(!m_hasSeenMenu && ServicesManager.IsServiceAvailable(ServicesManager.ServiceType.Menu))
					{
						desiredService = ServicesManager.ServiceType.Menu;
					}
					else
					{
						desiredService = ServicesManager.ServiceType.Food;
					}
	
					BalloonController.BalloonType desiredBalloon = BalloonController.BalloonType.None;
					switch(desiredService)
					{
						case ServicesManager.ServiceType.Menu:
						{
							desiredBalloon = BalloonController.BalloonType.Request_Menu;
							break;
						}
						
						case ServicesManager.ServiceType.Food:
						{
							// Once the sequence is used up (or is null), no balloon is chosen, so
							// the else branch below restarts the timer and the customer idles in
							// Satisfied until satisfaction reaches a bound.
							if(null != m_foodSequence && m_nextFoodIndex < m_foodSequence.Count)
							{
								m_desiredFoodType = m_foodSequence[m_nextFoodIndex];
								desiredBalloon = FoodPlateStation.GetBalloonTypeFromFoodType(m_desiredFoodType);
							}
							break;
						}
						
						default:
						{
							break;
						}
					}
					
					if(BalloonController.BalloonType.None != desiredBalloon)
					{
						m_customer.ClearDesiredServices();
						m_customer.AddDesiredService(desiredService);
						
						m_state = State.Waiting;
						
						m_customer.WaitingForServiceAtStation = true;
						m_customer.WaitingToMoveToAnotherStation = false;
						m_customer.IsHighlightable = false;
						
						m_customer.BalloonController.ShowBalloon(desiredBalloon, m_customer.WaitingToMoveToAnotherStation);
						
						// The plate from the previous course is marked used as soon as the next
						// request appears.
						if(null != m_currentFoodPlate)
						{
							m_currentFoodPlate.BecomeUsed();
						}
					}
					else
					{
						// Retry after a fresh decision interval; with min 2 and max 5, the next
						// check comes 2 to 5 seconds later.
						m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
					}
				}
			}
			break;
		}
		
		default:
		{
			// Any state other than Satisfied stops the eating loop, so eating continues only while
			// the customer sits satisfied.
			m_isEatingFood = false;
			break;
		}
		}
		
		// Setting Leaving in either branch keeps these exits from firing again on later frames.
		if(m_state != State.Leaving && null != m_customer.CurrentStation)
		{
			// The full-satisfaction exit passes 0.0f to ForceChangeState, calls GainSatisfaction
			// and counts a served customer; the empty-satisfaction exit passes null and counts a
			// lost customer.
			if(m_satisfactionController.Satisfaction >= 1.0f)
			{
				m_isEatingFood = false;
				RemoveCurrentFoodPlate();
				
				m_state = State.Leaving;
				m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, 0.0f);
				m_satisfactionController.GainSatisfaction(1, m_customer);

				DestinationScreen destinationScreen = ((DestinationScreen)ScreenManager.Instance.CurrentScreen);
				destinationScreen.DestinationRoot.m_destinationTopInterfaceBar.AddCustomerServed();
				
			}
			else if(m_satisfactionController.Satisfaction <= 0.0f)
			{
				m_isEatingFood = false;
				RemoveCurrentFoodPlate();
				
				m_state = State.Leaving;
				m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, null);

				DestinationScreen destinationScreen = ((DestinationScreen)ScreenManager.Instance.CurrentScreen);
				destinationScreen.DestinationRoot.m_destinationTopInterfaceBar.AddCustomerLost(m_customer.gameObject);
			}
		}
		
		if(m_isEatingFood)
		{
			m_isEatingFoodTimer -= Time.deltaTime;
			if(m_isEatingFoodTimer <= 0.0f)
			{
				// After the first play, which comes 0 to 1 second after serving, the eat motion
				// repeats every 2 to 5 seconds.
				m_isEatingFoodTimer = Random.Range(2.0f, 5.0f);
				
				m_customer.CurrentMotionType = Character.MotionType.SitIdle;
				m_customer.ChangeMotion(Character.MotionType.Eat);
			}
		}
	}
	
	public void ObjectPoolReset()
	{
		if(null != m_satisfactionController)
		{
			m_satisfactionController.ObjectPoolReset();
		}
		m_state = State.None;
		m_desiredFoodType = FoodPlateStation.FoodType.None;
		m_hasSeenMenu = false;
		// The sequence is drawn from the game mode of the current screen, so the screen must
		// already hold a GameModeDestinationFood; the index is reset after it.
		m_foodSequence = ChooseFoodSequence();
		m_nextFoodIndex = 0;
		m_isEatingFood = false;
	}
	
	/// <summary>
	/// Takes the table's satisfaction controller, shows the take-order tutorial if it has not been
	/// seen, and enters Satisfied with a 0.25 second delay, but only when the customer has no
	/// pending desired service and the station is a food table.
	/// </summary>
	public override void JustArrivedAtStation(Station station)
	{
		if(station is FoodTableStation)
		{
			FoodTableStation foodTable = (FoodTableStation)station;
			
			m_satisfactionController = foodTable.SatisfactionController;
			
			ProfileManager.PlayerProfile currentProfile = ProfileManager.Instance.CurrentPlayerProfile;			
			if(currentProfile.GetHasSeenTutorial(Global.TutorialType.DestinationFoodTakeOrder) == false)
			{
				DestinationScreen destinationScreen = ((DestinationScreen)ScreenManager.Instance.CurrentScreen);
				DestinationTypeFoodRoot destinationTypeFoodRoot = (DestinationTypeFoodRoot)destinationScreen.DestinationTypeRoot;
				destinationTypeFoodRoot.m_takeOrderTutorial.gameObject.SetActiveRecursively(true);
			}
		}

		// A customer that arrives with a request still pending keeps that request and its current
		// state.
		if(ServicesManager.ServiceType.None == m_customer.DesiredService)
		{
			if(Station.StationType.FoodTable == station.Type)
			{
				if(null != m_customer.BalloonController)
				{
					m_customer.BalloonController.HideBalloon();
				}
		
				m_customer.WaitingToMoveToAnotherStation = false;
				m_customer.WaitingForServiceAtStation = false;
				
				m_state = State.Satisfied;
				m_satisfiedTimer = 0.25f;
		
				if(null != m_satisfactionController)
				{
					m_satisfactionController.Show();
				}
			}
		}
	}
	
	public override void JustCompletedServiceAtStation(ServicesManager.ServiceType serviceType, Customer customer)
	{
		Player player = CharacterManager.Player;
		
		if(ServicesManager.ServiceType.Menu == serviceType)
		{
			GameModeDestinationFood gameMode = (GameModeDestinationFood)ScreenManager.Instance.CurrentScreen.GameMode;
			DestinationScreen destinationScreen = ((DestinationScreen)ScreenManager.Instance.CurrentScreen);
			DestinationTypeFoodRoot destinationTypeFoodRoot = (DestinationTypeFoodRoot)destinationScreen.DestinationTypeRoot;
			if(null != gameMode)
			{
				// Taking an order breaks the coffee streak used for the barista trophy.
				gameMode.m_numCoffeesServedInARow = 0;
			}
			
			if(destinationTypeFoodRoot.m_takeOrderTutorial.gameObject.active)
			{
				destinationTypeFoodRoot.m_takeOrderTutorial.gameObject.SetActiveRecursively(false);
			}
			
			ProfileManager.PlayerProfile currentProfile = ProfileManager.Instance.CurrentPlayerProfile;			
			if(currentProfile.GetHasSeenTutorial(Global.TutorialType.DestinationFoodTakeOrder) == false)
			{
				currentProfile.SetHasSeenTutorial(Global.TutorialType.DestinationFoodTakeOrder, true);
			}
			
		
			m_hasSeenMenu = true;
			
			// The boost is simply added; for example, 0.6 plus a boost of 0.4 gives 1.0, and the
			// next Update sends the customer away as served.
			m_satisfactionController.Satisfaction = m_satisfactionController.Satisfaction + m_serviceSatisfactionBoost;
			
			if(null != m_customer.BalloonController)
			{
				m_customer.BalloonController.HideBalloon();
			}

			m_customer.ClearDesiredServices();
			// The desired service goes back to None, so a later arrival at a table can start the
			// Satisfied countdown again.
			m_customer.AddDesiredService(ServicesManager.ServiceType.None);
			
			if(null != m_satisfactionController)
			{
				m_satisfactionController.Show();
			}
			
			m_customer.WaitingToMoveToAnotherStation = false;
			m_customer.WaitingForServiceAtStation = false;
			m_customer.IsHighlightable = false;
			
			m_state = State.Satisfied;
			m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
		}
		else if(ServicesManager.ServiceType.Food == serviceType)
		{
			// Only the first carried plate of the requested dish is delivered. If none matches,
			// the method returns with nothing changed and the customer keeps waiting.
			bool foundPlate = false;
			List<GameObject> itemsBeingCarried = player.GetItemsBeingCarried();
			foreach(GameObject foodPlate in itemsBeingCarried)
			{
				FoodPlateStation foodPlateComponent = foodPlate.GetComponent<FoodPlateStation>();
				if(foodPlateComponent && foodPlateComponent.FoodPlateType == m_desiredFoodType)
				{	
					player.DropItem(foodPlateComponent.gameObject);
					foundPlate = true;
					
					SetCurrentFoodPlate(foodPlateComponent);
					break;
				}
			}
		
			if(!foundPlate)
			{
				return;
			}
			
			// The sequence moves on only after a successful delivery.
			m_nextFoodIndex += 1;
			
			GameModeDestinationFood gameMode = (GameModeDestinationFood)ScreenManager.Instance.CurrentScreen.GameMode;
			if(null != gameMode)
			{
				// Any dish other than coffee resets the coffee streak, while the cheesecake and
				// chicken counts only grow. For example, the fifth coffee in a row at Location2
				// with Italy as the destination unlocks the barista trophy.
				if(m_desiredFoodType != FoodPlateStation.FoodType.Coffee)
				{
					gameMode.m_numCoffeesServedInARow = 0;
				}
				
				if(FoodPlateStation.FoodType.CheeseCake == m_desiredFoodType)
				{
					gameMode.m_numCheeseCakesServed += 1;
    				if(Global.LocationType.Location1 == Game.CurrentLocation && 
    					Global.FlightDestinationType.NewYork == Game.CurrentFlightDestination &&
    					gameMode.m_numCheeseCakesServed >= 8 && !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy06_Location01_NYCheeseCake))
					{
						TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy06_Location01_NYCheeseCake);
					}
				}
				else if(FoodPlateStation.FoodType.Coffee == m_desiredFoodType)
				{
					gameMode.m_numCoffeesServedInARow += 1;
    				if(Global.LocationType.Location2 == Game.CurrentLocation && 
    					Global.FlightDestinationType.Italy == Game.CurrentFlightDestination &&
    					gameMode.m_numCoffeesServedInARow >= 5 && !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy16_Location02_BaristaBlitz))
					{
						TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy16_Location02_BaristaBlitz);
					}
				}
				else if(FoodPlateStation.FoodType.Chicken == m_desiredFoodType)
				{
					gameMode.m_numChickenServed += 1;
				}
			}

			m_satisfactionController.Satisfaction = m_satisfactionController.Satisfaction + m_serviceSatisfactionBoost;
			
			if(null != m_customer.BalloonController)
			{
				m_customer.BalloonController.HideBalloon();
			}

			m_customer.ClearDesiredServices();
			m_customer.AddDesiredService(ServicesManager.ServiceType.None);
			
			if(null != m_satisfactionController)
			{
				m_satisfactionController.Show();
			}
			
			m_customer.WaitingToMoveToAnotherStation = false;
			m_customer.WaitingForServiceAtStation = false;
			m_customer.IsHighlightable = false;
			
			m_state = State.Satisfied;
			
			m_isEatingFood = false;
			// Drinks and coconut skip the eating loop; any other dish starts it, with the first
			// eat motion 0 to 1 second later.
			switch(m_desiredFoodType)
			{
				case FoodPlateStation.FoodType.Coffee:
				case FoodPlateStation.FoodType.Coconut:
				case FoodPlateStation.FoodType.Latte:
			{
				break;
			}
			
			default:
			{
				m_isEatingFood = true;
				m_isEatingFoodTimer = Random.Range(0.0f, 1.0f);
				break;
			}
			}
			
			m_satisfiedTimer = Random.Range(m_minCustomerDecisionTime, m_maxCustomerDecisionTime);
		}
	}
	
	/// <summary>
	/// A menu can be taken only with empty hands, and food can be served only while carrying a
	/// plate of the requested dish; every other service is allowed.
	/// </summary>
	public override bool CanCharacterPerformThisServiceAtThisTime(Character characterPerformingService, ServicesManager.ServiceType serviceType, Station station)
	{
		if(ServicesManager.ServiceType.Menu == serviceType)
		{
			List<GameObject> itemsBeingCarried = characterPerformingService.GetItemsBeingCarried();
			if(itemsBeingCarried.Count > 0)
			{
				return false;
			}
		}
		else if(ServicesManager.ServiceType.Food == serviceType)
		{
			bool foundPlate = false;
			List<GameObject> itemsBeingCarried = characterPerformingService.GetItemsBeingCarried();
			foreach(GameObject foodPlate in itemsBeingCarried)
			{
				FoodPlateStation foodPlateComponent = foodPlate.GetComponent<FoodPlateStation>();
				if(foodPlateComponent && foodPlateComponent.FoodPlateType == m_desiredFoodType)
				{	
					foundPlate = true;
					break;
				}
			}
		
			if(!foundPlate)
			{
				return false;
			}
		} 

		return true;
	}

	/// <summary>
	/// Copies the fixed sequence, inserts each required random dish m_requiredAmount times at
	/// random positions, then removes random entries until the count equals the larger of
	/// m_numRequiredItems and the total required amount. For example, fixed [A,B,C] plus X twice
	/// gives 5 items; with m_numRequiredItems 3 the target is max(3,2)=3, so two random entries go,
	/// and these can include an X.
	/// </summary>
	public List<FoodPlateStation.FoodType> ChooseFoodSequence()
	{
		GameModeDestinationFood gameMode = (GameModeDestinationFood)ScreenManager.Instance.CurrentScreen.GameMode;
		
		List<FoodPlateStation.FoodType> list = new List<FoodPlateStation.FoodType>();
		
		int i = 0;
		for(i = 0; i < gameMode.m_foodSequence.Length; ++i)
		{
			list.Add(gameMode.m_foodSequence[i]);
		}

		int requiredFoodCount = 0;
		foreach(GameModeDestinationFood.FoodInfo foodInfo in gameMode.m_requiredRandomFood)
		{
			requiredFoodCount += foodInfo.m_requiredAmount;
			
			for(i = 0; i < foodInfo.m_requiredAmount; ++i)
			{
				// Random.Range on ints excludes the upper bound, so an insert never lands after
				// the last element, and an empty list yields index 0.
				int randomIndex = Random.Range(0, list.Count);
				list.Insert(randomIndex, foodInfo.m_foodType);
			}
		}

		int numRequiredItems = gameMode.m_numRequiredItems;
		if(numRequiredItems < requiredFoodCount)
		{
			numRequiredItems = requiredFoodCount;
		}
		
		while(list.Count > numRequiredItems)
		{
			int randomIndex = Random.Range(0, list.Count);
			list.RemoveAt(randomIndex);
		}
		
		return list;
	}
	
    /// <summary>
    /// Returns any earlier plate to the pool first. If the customer has no current station, the new
    /// plate is neither stored nor moved.
    /// </summary>
    public void SetCurrentFoodPlate(FoodPlateStation foodPlate)
    {
		RemoveCurrentFoodPlate();

		if(null == m_customer.CurrentStation)
		{
			return;			
		}
		
		m_currentFoodPlate = foodPlate;
	
        m_currentFoodPlate.transform.parent = m_customer.transform;
        	
		Vector3 customerPosition = m_customer.transform.position;
		Vector3 stationPosition = m_customer.CurrentStation.transform.position;
		// The plate goes 20 units toward the station side and 54 units up, in front of the station
		// in z; with customer x 100 and station x 150 it lands at x 120.
		if(customerPosition.x < stationPosition.x)
		{
		    m_currentFoodPlate.transform.position = new Vector3(customerPosition.x + 20.0f, customerPosition.y + 54.0f, stationPosition.z + 10.0f);
		}
		else
		{
		    m_currentFoodPlate.transform.position = new Vector3(customerPosition.x - 20.0f, customerPosition.y + 54.0f, stationPosition.z + 10.0f);
		}
		
		m_currentFoodPlate.gameObject.SetActiveRecursively(true);
    }
    
    public void RemoveCurrentFoodPlate()
    {
    	// The null check and the reset to null make repeated calls harmless.
    	if(null != m_currentFoodPlate)
    	{
			ObjectPoolManager.Instance.DestroyPooled(m_currentFoodPlate.gameObject);
			m_currentFoodPlate = null;
		}
    }
}
