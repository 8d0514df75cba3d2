/*
 * Defines a scene prop where characters reserve and then occupy slots, and where a worker performs
 * timed services on waiting customers. Players and employees share one set of reservation,
 * occupant and location collections, and customers use another. A character's index in its
 * reservation list picks the location it goes to. A service starts with StartPerformingService,
 * which may open a micro game. Update counts the service timer down only while no micro game is
 * showing, and FinishPerformingService pays out, notifies the customer and clears the service.
 * Update also drives the fade of an optional numbered checkbox sprite that ShowCheckbox and
 * SetCheckboxNumber control.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Station : Prop
{
	[System.Serializable]
	public class Location
	{
		public Vector3 m_position;
		public Vector3 Position { get { return m_position; } }
		
		public Location()
		{
		}
	}
	
	[System.Serializable]
	public class Service
	{
		public ServicesManager.ServiceType m_serviceType;
		public Character.DirectionType m_direction = Character.DirectionType.Back;
		public Character.MotionType m_startMotion = Character.MotionType.WorkStart;
		public Character.MotionType m_idleMotion = Character.MotionType.WorkIdle;
		public Character.MotionType m_endMotion = Character.MotionType.WorkEnd;	
		public AudioClip m_startAudioClip;
		/// <summary>
		/// Seconds the service runs; StartPerformingService loads it into the countdown that Update
		/// decrements.
		/// </summary>
		public float m_duration;
		public EffectGroup m_effectGroup;
		/// <summary>
		/// When set, IsFinishedPerformingService reports finished as soon as this service is
		/// underway, without waiting for the timer.
		/// </summary>
		public bool m_canPlayerLeaveServiceEarly;
		
		public Service()
		{
		}
		~Service()
		{
			m_startAudioClip = null;
			m_effectGroup = null;
		}
	}
	
	/// <summary>
	/// Runtime state of the numbered checkbox sprite. Awake creates it only in the Career,
	/// CareerTutorial and Destination modes, and only when a prefab is assigned.
	/// </summary>
	public class Checkbox
	{
		public enum State
		{
			FadedOut,
			FadingIn,
			FadedIn,
			FadingOut,
		}
		public PackedSprite m_sprite;
		public State m_state;
		/// <summary>
		/// Fade progress from 0, the transparent start colour, to 1, the opaque end colour.
		/// </summary>
		public float m_fadeT;
		public Color m_color;
		public Color m_startColor;
		public Color m_endColor;
		/// <summary>
		/// Zero-based queue number on display; -1 means none and is set once the checkbox has fully
		/// faded out.
		/// </summary>
		public int m_currentNumber;
		
		public Checkbox()
		{
		}
		~Checkbox()
		{
			m_sprite = null;
		}
	}
	
	/// <summary>
	/// Num is the count of real types, and StationManager sizes its per-type array with it, so any
	/// new type must come before Num.
	/// </summary>
	public enum StationType
	{
		None,
		Brochure,
		Cash,
		Destination,
		Hotel,
		Planning,
		Tickets,
		Waiting,
		BeachUmbrella,
		BeachMat,
		BeachDrinkMaker,
		Viewfinder,
		Photograph,
		FoodTable,
		Garbage,
		FoodMaker,
		FoodPlate,
		FoodDrinkMaker,
		Pool,
		Info,
		SeaShell,
		SeaShellMaker,
		Barista,
		Num
	}
	
	protected StateMachine m_stateMachine;
	/// <summary>
	/// Player and employee slots; the order of m_playerReservations maps characters to these by
	/// index.
	/// </summary>
	public Location[] m_playerLocations;
	/// <summary>
	/// Customer slots; their count caps both customer reservations and customer occupants, and it
	/// is what MaxOccupants reports.
	/// </summary>
	public Location[] m_customerLocations;
	public Service[] m_services;
	public AudioClip m_customerEnterStationAudioClip;
	/// <summary>
	/// Reservations and occupants are kept apart: AddOccupant leaves the reservation in place, so a
	/// seated character is counted in both lists until each is removed.
	/// </summary>
	protected List<Character> m_playerReservations;
	protected List<Character> m_playerOccupants;
	protected List<Character> m_customerReservations;
	protected List<Character> m_customerOccupants;
	/// <summary>
	/// Customers already handled in the current service session. InitializePerformingService clears
	/// it, and GetNextCustomerToServe skips anyone in it.
	/// </summary>
	protected List<Customer> m_customersServed;
	public StationType Type { get { return m_stationType; } }
	protected StationType m_stationType;
	public StateMachine StateMachine { get { return m_stateMachine; } }
	public int NumOccupants { get { return m_customerOccupants.Count; } }
	public int MaxOccupants { get { return m_customerLocations.Length; } }
	public int NumReservations { get { return m_customerReservations.Count; } }
	public bool ShouldStandAtStation { get { return m_shouldStandAtStation; } }
	
	/// <summary>
	/// Set only when the customer accepts in StartPerformingService; null means there is no
	/// customer to score or pay out for.
	/// </summary>
	private Customer m_customerBeingServed;
	/// <summary>
	/// None while idle; any other value makes Update run the service countdown.
	/// </summary>
	private ServicesManager.ServiceType m_serviceBeingPerformed;
	public List<Character> CustomerOccupants { get { return m_customerOccupants; } }
	public GameObject m_checkboxPrefab;
	public Vector3 m_checkboxOffset;
	protected Checkbox m_checkbox;
	public bool m_shouldStandAtStation;
	private float m_performServiceTimer;
	protected bool m_showingMicroGame;
	public int m_numArrivalExcitementHeartsToAdd = 0;
	public int m_numArrivalFrozenHeartsToAdd = 0;
	/// <summary>
	/// Added both to the customer's BonusMoney and to the floating amount when a service finishes;
	/// zero or less adds nothing.
	/// </summary>
	public int m_moneyToAddOnServiceCompletion = 0;
	public int NumArrivalExcitementHeartsToAdd { get { return m_numArrivalExcitementHeartsToAdd; } }
	public int NumArrivalFrozenHeartsToAdd { get { return m_numArrivalFrozenHeartsToAdd; } }
	
	public Character.DirectionType m_standIdleDirection = Character.DirectionType.Front;
	public Character.MotionType m_standIdleMotion = Character.MotionType.StandIdle;
	
	public Character.DirectionType m_sitDownDirection = Character.DirectionType.Front;
	public Character.MotionType m_sitDownMotion = Character.MotionType.SitStart;	
	public Vector3 m_patienceHeartsPosition = Vector3.zero;
	
	public Character.DirectionType m_defaultPerformServiceDirection = Character.DirectionType.Back;	
	public Character.MotionType m_defaultPerformServiceStartMotion = Character.MotionType.WorkStart;
	public Character.MotionType m_defaultPerformServiceIdleMotion = Character.MotionType.WorkIdle;
	public Character.MotionType m_defaultPerformServiceEndMotion = Character.MotionType.WorkEnd;	
	
	public bool m_idleActionsEnabled = true;
	public bool IdleActionsEnabled { get { return m_idleActionsEnabled; } }
	public int NumCustomersServed { get { return m_customersServed.Count; } }
	
	/// <summary>
	/// Creates the state machine and the five character lists. In the three listed game modes it
	/// also builds a hidden, transparent checkbox parented to the station at m_checkboxOffset. In
	/// any other mode m_checkbox stays null, and every checkbox method then returns without effect.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		IsHighlightable = true;
		m_checkbox = null;
		m_performServiceTimer = 0.0f;
		
		m_stateMachine = new StateMachine(this);
		m_playerReservations = new List<Character>();
		m_playerOccupants = new List<Character>();
		m_customerReservations = new List<Character>();
		m_customerOccupants = new List<Character>();
		m_customersServed = new List<Customer>();
		
		// checkbox
		if (Game.GameModeType == Global.GameModeType.Career ||
			Game.GameModeType == Global.GameModeType.CareerTutorial ||
			Game.GameModeType == Global.GameModeType.Destination)
		{
			if (m_checkboxPrefab)
			{
				GameObject goCheckbox = (GameObject)Instantiate(m_checkboxPrefab);
				goCheckbox.transform.parent = transform;
				m_checkbox = new Checkbox();
				m_checkbox.m_sprite = goCheckbox.GetComponent<PackedSprite>();
				m_checkbox.m_sprite.transform.localPosition = m_checkboxOffset;
				m_checkbox.m_sprite.gameObject.SetActiveRecursively(false);
				m_checkbox.m_state = Checkbox.State.FadedOut;
				m_checkbox.m_fadeT = 0.0f;
				// Start and current colour are both white at alpha 0, and the end colour is white
				// at alpha 1, so the fade only changes transparency.
				m_checkbox.m_color = m_checkbox.m_startColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				m_checkbox.m_endColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				m_checkbox.m_currentNumber = -1;
			}
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_stateMachine = null;
		m_playerLocations = null;
		m_customerLocations = null;
		m_services = null;
		m_playerReservations = null;
		m_playerOccupants = null;
		m_customerReservations = null;
		m_customerOccupants = null;
		m_customersServed = null;
		m_customerBeingServed = null;	
		m_checkboxPrefab = null;
		m_checkbox = null;
	}
	
	public virtual void Update()
	{
		if (m_checkbox != null)
		{		
			switch (m_checkbox.m_state)
			{
			case Checkbox.State.FadingIn:
				{
					// At a rate of 10 per second a fade lasts about 0.1 s. For example, at 60
					// frames per second each frame adds about 0.167, so t reaches 1 on the sixth
					// frame.
					m_checkbox.m_fadeT += Time.deltaTime * 10.0f;
					if (m_checkbox.m_fadeT > 1.0f)
					{
						m_checkbox.m_fadeT = 1.0f;
					}
					m_checkbox.m_color = Color.Lerp(m_checkbox.m_startColor, m_checkbox.m_endColor, m_checkbox.m_fadeT);
					m_checkbox.m_sprite.SetColor(m_checkbox.m_color);
					// Checked after the colour is applied, so the final frame is drawn at full
					// opacity before the state switches.
					if (m_checkbox.m_fadeT >= 1.0f)
					{
						m_checkbox.m_state = Checkbox.State.FadedIn;
					}
				}
				break;
			case Checkbox.State.FadingOut:
				{
					m_checkbox.m_fadeT -= Time.deltaTime * 10.0f;
					if (m_checkbox.m_fadeT < 0.0f)
					{
						m_checkbox.m_fadeT = 0.0f;
					}
					m_checkbox.m_color = Color.Lerp(m_checkbox.m_startColor, m_checkbox.m_endColor, m_checkbox.m_fadeT);
					m_checkbox.m_sprite.SetColor(m_checkbox.m_color);
					if (m_checkbox.m_fadeT <= 0.0f)
					{						
						// Reset to -1 once invisible, so a later SetCheckboxNumber with any number
						// plays the animation again.
						m_checkbox.m_currentNumber = -1;
						m_checkbox.m_sprite.gameObject.SetActiveRecursively(false);						
						m_checkbox.m_state = Checkbox.State.FadedOut;
					}
				}
				break;
			}
		}
		
		// performing service
		if (m_showingMicroGame == false &&
			m_serviceBeingPerformed != ServicesManager.ServiceType.None)
		{
			// The countdown pauses while a micro game is open; FinishedMicroGameWithResult clears
			// the flag and the countdown resumes.
			m_performServiceTimer -= Time.deltaTime;
			if (m_performServiceTimer <= 0.0f)
			{
				// FinishPerformingService sets the service type back to None, so this runs once
				// per service.
				FinishPerformingService();
			}
		}
	}	
	
	/// <summary>
	/// Reserves a slot in the character's group. It returns true when a free slot remains or the
	/// character already holds a reservation; when the group is full it returns true only for a
	/// character already listed. Because the list position picks the location, removing an earlier
	/// reservation moves later characters to lower slots.
	/// </summary>
	public bool AddReservation(Character character)
	{
		List<Character> reservations = null;
		Location[] locations = null;
		switch (character.Type)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			reservations = m_playerReservations;
			locations = m_playerLocations;
			break;
		case Character.CharacterType.Customer:
			reservations = m_customerReservations;
			locations = m_customerLocations;
			break;
		}
		
		bool inList = reservations.Contains(character);
		// Example: with two customer locations and two reservations held, a third customer gets
		// false while either holder gets true.
		if (reservations.Count >= locations.Length)
		{
			return inList;
		}
		if (!inList)
		{
			reservations.Add(character);
		}
		return true;		
	}
	
	/// <summary>
	/// Promotes a reserved character to occupant and refuses a character with no reservation. It
	/// applies the same full-group rule as AddReservation. A newly added customer gets this station
	/// as its CurrentStation, which RemoveOccupant clears again.
	/// </summary>
	public virtual bool AddOccupant(Character character)
	{
		List<Character> reservations = null;
		List<Character> occupants = null;
		Location[] locations = null;
		switch (character.Type)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			reservations = m_playerReservations;
			occupants = m_playerOccupants;
			locations = m_playerLocations;
			break;
		case Character.CharacterType.Customer:
			reservations = m_customerReservations;
			occupants = m_customerOccupants;
			locations = m_customerLocations;
			break;
		}
		
		if (!reservations.Contains(character))
		{
			return false;
		}
		bool inList = occupants.Contains(character);
		if (occupants.Count >= locations.Length)
		{
			return inList;
		}
		if (!inList)
		{
			occupants.Add(character);
			if (character is Customer)
			{
				((Customer)character).CurrentStation = this;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Does nothing when the character holds no reservation in its group.
	/// </summary>
	public void RemoveReservation(Character character)
	{
		List<Character> reservations = null;
		switch (character.Type)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			reservations = m_playerReservations;
			break;
		case Character.CharacterType.Customer:
			reservations = m_customerReservations;
			break;
		}
		if (reservations.Contains(character))
		{
			reservations.Remove(character);
		}
	}
	
	/// <summary>
	/// Only a character that was actually an occupant has its customer CurrentStation cleared.
	/// </summary>
	public virtual void RemoveOccupant(Character character)
	{
		List<Character> occupants = null;
		switch (character.Type)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			occupants = m_playerOccupants;
			break;
		case Character.CharacterType.Customer:
			occupants = m_customerOccupants;
			break;
		}
		if (occupants.Contains(character))
		{
			occupants.Remove(character);		
			if (character is Customer)
			{
				((Customer)character).CurrentStation = null;
			}
		}
	}
	
	public bool CheckAvailability(Character character)
	{
		return CheckAvailability(character.Type);
	}
	
	/// <summary>
	/// Available only while both reservations and occupants are below the slot count; with an empty
	/// locations array it returns false.
	/// </summary>
	public bool CheckAvailability(Character.CharacterType characterType)
	{
		List<Character> reservations = null;
		List<Character> occupants = null;
		Location[] locations = null;
		switch (characterType)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			reservations = m_playerReservations;
			occupants = m_playerOccupants;
			locations = m_playerLocations;
			break;
		case Character.CharacterType.Customer:
			reservations = m_customerReservations;
			occupants = m_customerOccupants;
			locations = m_customerLocations;
			break;
		}
		
		if (reservations.Count >= locations.Length ||
			occupants.Count >= locations.Length)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns the character's reserved slot if it has one, otherwise the slot the next reservation
	/// would receive, without reserving it. Example: with three locations and one reservation held
	/// by someone else it returns locations[1]. It returns null when the group is full.
	/// </summary>
	public Location GetAvailableLocation(Character character)
	{
		List<Character> reservations = null;
		Location[] locations = null;
		switch (character.Type)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			reservations = m_playerReservations;
			locations = m_playerLocations;
			break;
		case Character.CharacterType.Customer:
			reservations = m_customerReservations;
			locations = m_customerLocations;
			break;
		}
		
		int index = reservations.IndexOf(character);
		if (index != -1)
		{
			return locations[index];
		}
		if (reservations.Count >= locations.Length)
		{
			return null;
		}
		return locations[reservations.Count];
	}
	
	/// <summary>
	/// Unlike GetAvailableLocation, this returns null for a character with no reservation instead
	/// of offering the next free slot.
	/// </summary>
	public Location GetReservedLocation(Character character)
	{
		List<Character> reservations = null;
		Location[] locations = null;
		switch (character.Type)
		{
		case Character.CharacterType.Player:
		case Character.CharacterType.Employee:
			reservations = m_playerReservations;
			locations = m_playerLocations;
			break;
		case Character.CharacterType.Customer:
			reservations = m_customerReservations;
			locations = m_customerLocations;
			break;
		}
		
		int index = reservations.IndexOf(character);
		if (index != -1)
		{
			return locations[index];
		}
		return null;
	}
	
	/// <summary>
	/// A left click tries the player's actions in priority order: an action at an empty station,
	/// serving a customer here, waiting here for a customer, then walking over. The first allowed
	/// action runs and consumes the click. Other buttons are not handled and return false.
	/// </summary>
	public override bool MousePressed(int button, Vector3 hitPositionOnObject)
	{
		Player player = CharacterManager.Player;
		
		if (button == 0)
		{				
			if (CanPerformActionAtEmptyStation(player))
			{
				player.PerformActionAtEmptyStation(this);
				return true;
			}
			if (CanPerformServiceOnCustomerAtStation(player))
			{	
				player.PerformServiceOnCustomerAtStation(this);
				return true;
			}
			if (CanWaitAtStationBeforePerformingService(player))
			{
				player.WaitAtStationBeforePerformingService(this);
				return true;
			}
			if (CanCharacterMoveToThisStation(player))
			{
				player.MoveToEmptyStation(this);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// False by default; subclasses that offer an action at an empty station override it.
	/// </summary>
	public virtual bool CanPerformActionAtEmptyStation(Character character)
	{	
		return false;
	}
	
	/// <summary>
	/// The player is refused while an employee looks after this station, and an employee serves
	/// only stations it looks after. After that it needs a customer occupant who is waiting and
	/// wants a service listed in m_services.
	/// </summary>
	public virtual bool CanPerformServiceOnCustomerAtStation(Character character)
	{
		if (character is Player)
		{
			if (((Player)character).IsEmployeeLookingAfterStation(this))
			{
				return false;
			}
		}
		else if (character is Employee)
		{
			if (!((Employee)character).IsLookingAfterStation(this))
			{
				return false;
			}
		}
		foreach (Character occupant in m_customerOccupants)
		{
			Customer customerToCompare = (Customer)occupant;
			if (customerToCompare == null)
			{
				continue;
			}
			
			if (customerToCompare.WaitingForServiceAtStation &&
				SatisfiesService(customerToCompare.DesiredService))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Passes the same player and employee checks as serving. It then succeeds only at a Cash
	/// station where some customer holding a reservation wants a service listed here, even if that
	/// customer has not arrived yet.
	/// </summary>
	public virtual bool CanWaitAtStationBeforePerformingService(Character character)
	{
		if (character is Player)
		{
			if (((Player)character).IsEmployeeLookingAfterStation(this))
			{
				return false;
			}
		}
		else if (character is Employee)
		{
			if (!((Employee)character).IsLookingAfterStation(this))
			{
				return false;
			}
		}
		
		if (m_stationType == StationType.Cash &&
			(m_customerReservations.Count > 0 || m_customerOccupants.Count > 0))
		{
			// Only reservations are inspected here; the occupant count takes part in the outer
			// test alone.
			foreach (Character reservation in m_customerReservations)
			{
				Customer customerToCompare = (Customer)reservation;
				if (SatisfiesService(customerToCompare.DesiredService))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The player may come unless an employee looks after this station, an employee may come only
	/// to stations it looks after, and any other character type is refused.
	/// </summary>
	public virtual bool CanCharacterMoveToThisStation(Character character)
	{
		if (character is Player)
		{
			if (((Player)character).IsEmployeeLookingAfterStation(this))
			{
				return false;
			}
			return true;
		}
		if (character is Employee)
		{
			if (!((Employee)character).IsLookingAfterStation(this))
			{
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Picks the nearest customer occupant who wants a service listed here, is waiting, and has not
	/// been served this session. The first candidate is taken through retVal == null, and later
	/// ones replace it only when strictly closer, so ties keep the earlier occupant. Distance is
	/// measured from the station's Position.
	/// </summary>
	public Customer GetNextCustomerToServe(Vector3 position)
	{
		Customer retVal = null;
		float currentDistSqr = float.PositiveInfinity;
		foreach (Character character in m_customerOccupants)
		{
			Customer customerToCompare = (Customer)character;
			if (!SatisfiesService(customerToCompare.DesiredService))
			{
				continue;
			}
			
			if (!customerToCompare.WaitingForServiceAtStation)
			{
				continue;
			}
			
			if (m_customersServed.Contains(customerToCompare))
			{
				continue;
			}
			
			float distSqr = Vector3.SqrMagnitude(customerToCompare.Position - Position);
			
			if (retVal == null ||
			    distSqr < currentDistSqr)
			{
				currentDistSqr = distSqr;
				retVal = customerToCompare;
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// True if any customer occupant is waiting, whatever service it wants.
	/// </summary>
	public bool IsOccupantWaitingForService()
	{
		foreach (Character character in m_customerOccupants)
		{
			if (((Customer)character).WaitingForServiceAtStation)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Opens a service session: the served list is emptied and the station stops being
	/// highlightable until FinishPerformingService.
	/// </summary>
	public virtual void InitializePerformingService()
	{
		m_customersServed.Clear();
		IsHighlightable = false;
	}
	
	/// <summary>
	/// Adds the customer to the served list before asking whether it accepts, so a customer that
	/// declines is not offered again this session. On acceptance it stores the customer, the
	/// service type and the duration, plays the service's start sound and effect, and opens a micro
	/// game when the service has one. It then hides the customer's balloon and patience display and
	/// resets its patience. On refusal the timer is 0 and no customer is stored.
	/// </summary>
	public virtual void StartPerformingService(ServicesManager.ServiceType serviceType, Customer customerBeingServed, Character characterPerformingService)
	{
		m_customerBeingServed = null;
		m_performServiceTimer = 0.0f;
		
		m_customersServed.Add(customerBeingServed);
		
		bool result = customerBeingServed.CanCharacterPerformThisServiceAtThisTime(characterPerformingService, serviceType, this);
		if (result)
		{
			m_customerBeingServed = customerBeingServed;
			m_customerBeingServed.IsHighlightable = false;
			m_serviceBeingPerformed = serviceType;
			Service service = GetService(serviceType);
			if (service != null)
			{
				// A service type missing from m_services leaves the timer at 0, so the next Update
				// finishes it at once unless a micro game is showing.
				m_performServiceTimer = service.m_duration;
				if (service.m_startAudioClip != null)
				{
					AudioManager.Instance.Play(service.m_startAudioClip, transform);
				}
				if (service.m_effectGroup != null)
				{
					ParticleSystemManager.Instance.Play(service.m_effectGroup, Vector3.zero, Quaternion.identity, transform);
				}
			}
			if (ServicesManager.ServiceHasMicroGame(serviceType))
			{
				ServicesManager.Instance.ShowMicroGame(serviceType, this, customerBeingServed);
				m_showingMicroGame = true;
			}
			
			m_customerBeingServed.WaitingForServiceAtStation = false;
			m_customerBeingServed.WaitingToMoveToAnotherStation = false;
			m_customerBeingServed.IsHighlightable = false;
			if (m_customerBeingServed.BalloonController != null)
			{
				m_customerBeingServed.BalloonController.HideBalloon();
			}
			if (m_customerBeingServed.PatienceController != null)
			{
				m_customerBeingServed.PatienceController.Hide();
			}
			if (m_customerBeingServed.PatienceController != null)
			{
				m_customerBeingServed.PatienceController.ResetPatience();
			}
		}
	}
	
	/// <summary>
	/// Scores the micro game. Dislike plays the customer's dislike clip and takes one heart,
	/// neutral plays only its clip, and like plays its clip and adds one heart. The flag is cleared
	/// even with no stored customer, which lets Update resume the countdown and
	/// IsFinishedPerformingService go on.
	/// </summary>
	public virtual void FinishedMicroGameWithResult(Customer.EmotionType emotionType)
	{
		if (m_customerBeingServed != null)
		{
			switch (emotionType)
			{
			case Customer.EmotionType.Dislike:
				{
					// play dislike audioclip
					if (m_customerBeingServed.m_dislikeAudioClip)
					{
						AudioManager.Instance.Play(m_customerBeingServed.m_dislikeAudioClip, m_customerBeingServed.transform, 1.0f, m_customerBeingServed.m_customerAudioPitch);
					}
					
					// lose hearts
					if (m_customerBeingServed.PatienceController != null)
					{
						m_customerBeingServed.PatienceController.LoseHearts(1);
					}
				}
				break;
			case Customer.EmotionType.Neutral:
				{
					// play neutral audioclip
					if (m_customerBeingServed.m_neutralAudioClip)
					{
						AudioManager.Instance.Play(m_customerBeingServed.m_neutralAudioClip, m_customerBeingServed.transform, 1.0f, m_customerBeingServed.m_customerAudioPitch);
					}
				}
				break;
			case Customer.EmotionType.Like:
				{
					// play like audioclip
					if (m_customerBeingServed.m_likeAudioClip)
					{
						AudioManager.Instance.Play(m_customerBeingServed.m_likeAudioClip, m_customerBeingServed.transform, 1.0f, m_customerBeingServed.m_customerAudioPitch);
					}
					
					// gain hearts
					if (m_customerBeingServed.PatienceController != null)
					{
						m_customerBeingServed.PatienceController.GainHearts(1);
					}
				}
				break;
			}
		}		
		m_showingMicroGame = false;
	}
	
	/// <summary>
	/// Pays out and closes the service. The shown amount is the service's Like-result cost plus any
	/// completion bonus; for example, a cost of 20 with a bonus of 5 shows 25 and adds 5 to
	/// BonusMoney. Nothing is shown when the total is zero or less. The state is reset even without
	/// a stored customer, so it also closes a declined service.
	/// </summary>
	public virtual void FinishPerformingService()
	{
		if (m_customerBeingServed != null)
		{
			int cost = ServicesManager.GetServiceCost(m_serviceBeingPerformed, ServicesManager.ServiceResultType.Like);
			if (m_moneyToAddOnServiceCompletion > 0)
			{
				m_customerBeingServed.BonusMoney += m_moneyToAddOnServiceCompletion;
				cost += m_moneyToAddOnServiceCompletion;
			}
			
			if (cost > 0)
			{
				BaseGameScreen screen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;
				screen.AddFloatingMoneyText(m_customerBeingServed, cost, Vector3.zero);
			}
			m_customerBeingServed.JustCompletedService(m_serviceBeingPerformed, this);
		}
		m_customerBeingServed = null;
		m_serviceBeingPerformed = ServicesManager.ServiceType.None;
		IsHighlightable = true;
	}
	
	/// <summary>
	/// Not finished while a micro game is open. It finishes early when the running service lets the
	/// player leave, and otherwise once the timer has run out.
	/// </summary>
	public virtual bool IsFinishedPerformingService()
	{
		// if showing the micro game, then we're not finished yet
		if (m_showingMicroGame)
		{
			return false;
		}
		
		if (m_services != null && m_serviceBeingPerformed != ServicesManager.ServiceType.None)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == m_serviceBeingPerformed &&
					service.m_canPlayerLeaveServiceEarly)
				{
					return true;
				}
			}
		}
		return (m_performServiceTimer <= 0.0f);
	}
	
	public virtual void StartPerformingActionAtEmptyStation()
	{
		
	}
	
	public virtual void FinishPerformingActionAtEmptyStation()
	{
		
	}
	
	/// <summary>
	/// Reports done at once, so stations with no empty-station action never hold a character there.
	/// </summary>
	public virtual bool IsFinishedPerformingActionAtEmptyStation()
	{
		
		return true;
	}
	
	/// <summary>
	/// Plays the arrival sound if one is assigned and passes the arrival to the customer's
	/// game-mode handler when it has one.
	/// </summary>
	public virtual void CustomerJustArrivedAtThisStation(Customer customer)
	{
		if (m_customerEnterStationAudioClip != null)
		{
			AudioManager.Instance.Play(m_customerEnterStationAudioClip, transform);
		}
		
		if (customer.GameModeCustomer != null)
		{
			customer.GameModeCustomer.JustArrivedAtStation(this);
		}
	}
	
	/// <summary>
	/// Passes the completed service on only when the customer has a game-mode handler.
	/// </summary>
	public virtual void JustCompletedServiceOnCustomerThisStation(ServicesManager.ServiceType serviceType, Customer customer)
	{
		if (customer.GameModeCustomer != null)
		{
			customer.GameModeCustomer.JustCompletedServiceAtStation(serviceType, customer);
		}
	}
	
	public virtual void MousePressedOnCustomerAtThisStation(Customer customer, int button)
	{
		
	}
	
	public virtual void ShowMicroGame(BaseMicroGame baseMicroGame, Customer customer)
	{
		baseMicroGame.ShowMicroGame(this, customer);
	}
	
	/// <summary>
	/// Showing starts a fade-in only from fully faded out. It picks the animation "numberN", where
	/// N is one more than the zero-based queue number, so queue 0 shows number1. While the checkbox
	/// is fading in or fully visible the number is left alone, and SetCheckboxNumber changes it.
	/// Hiding starts a fade-out from any other state, and the fade reverses from its current
	/// progress.
	/// </summary>
	public virtual void ShowCheckbox(bool value, int queueNumber)
	{
		if (m_checkbox == null) { return; }
		
		if (value)
		{
			if (m_checkbox.m_state == Checkbox.State.FadedOut)
			{
				m_checkbox.m_sprite.gameObject.SetActiveRecursively(true);
				m_checkbox.m_state = Checkbox.State.FadingIn;
				m_checkbox.m_sprite.PlayAnim("number" + (queueNumber + 1), 0);
				m_checkbox.m_sprite.PauseAnim();
				m_checkbox.m_currentNumber = queueNumber;
			}
		}
		else
		{
			if (m_checkbox.m_state != Checkbox.State.FadedOut)
			{
				m_checkbox.m_state = Checkbox.State.FadingOut;
			}
		}
	}
	
	/// <summary>
	/// Plays the animation again only when the number changes, so repeated calls with the same
	/// number do nothing.
	/// </summary>
	public virtual void SetCheckboxNumber(int queueNumber)
	{
		if (m_checkbox != null &&
			m_checkbox.m_currentNumber != queueNumber)
		{
			m_checkbox.m_currentNumber = queueNumber;
			m_checkbox.m_sprite.PlayAnim("number" + (queueNumber + 1), 0);
			m_checkbox.m_sprite.PauseAnim();
		}
	}
	
	/// <summary>
	/// These Get methods return the first matching Service's pose, or the station default when no
	/// entry matches or m_services is null.
	/// </summary>
	public Character.DirectionType GetPerformServiceDirectionType(ServicesManager.ServiceType serviceType)
	{
		if (m_services != null)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == serviceType)
				{
					return service.m_direction;
				}
			}
		}
		return m_defaultPerformServiceDirection;
	}
	
	public Character.MotionType GetPerformServiceStartMotionType(ServicesManager.ServiceType serviceType)
	{
		if (m_services != null)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == serviceType)
				{
					return service.m_startMotion;
				}
			}
		}
		return m_defaultPerformServiceStartMotion;
	}
	
	public Character.MotionType GetPerformServiceIdleMotionType(ServicesManager.ServiceType serviceType)
	{
		if (m_services != null)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == serviceType)
				{
					return service.m_idleMotion;
				}
			}
		}
		return m_defaultPerformServiceIdleMotion;
	}
	
	public Character.MotionType GetPerformServiceEndMotionType(ServicesManager.ServiceType serviceType)
	{
		if (m_services != null)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == serviceType)
				{
					return service.m_endMotion;
				}
			}
		}
		return m_defaultPerformServiceEndMotion;
	}
	
	/// <summary>
	/// In the editor, red spheres and lines mark player slots and green ones mark customer slots,
	/// each placed through the station's transform.
	/// </summary>
	void OnDrawGizmos()
	{
		if (m_playerLocations != null)
		{
			foreach (Location location in m_playerLocations)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(transform.TransformPoint(location.m_position), 5.0f);
				Gizmos.DrawLine(transform.position, transform.TransformPoint(location.m_position));
			}
		}
		if (m_customerLocations != null)
		{
			foreach (Location location in m_customerLocations)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(transform.TransformPoint(location.m_position), 5.0f);
				Gizmos.DrawLine(transform.position, transform.TransformPoint(location.m_position));
			}
		}
	}
	
	/// <summary>
	/// True when any entry in m_services has this type; a subclass may override it to accept other
	/// types.
	/// </summary>
	public virtual bool SatisfiesService(ServicesManager.ServiceType serviceType)
	{
		if (m_services != null)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == serviceType)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// First entry with this type, or null when none matches or m_services is null.
	/// </summary>
	public Service GetService(ServicesManager.ServiceType serviceType)
	{
		if (m_services != null)
		{
			foreach (Service service in m_services)
			{
				if (service.m_serviceType == serviceType)
				{
					return service;
				}
			}
		}
		return null;
	}
}
