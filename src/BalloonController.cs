/*
 * Drives a speech balloon shown over a character. It picks a balloon kind from a desired service
 * and the current station, plays the matching named animations on the balloon sprite and an
 * optional arrow sprite, and pops the object in or scales it out with iTween. BalloonType values
 * from 0 upward index both animation-name tables, so the enum order and the two arrays must stay
 * aligned. The last shown kind is remembered for ShowLastBalloon, and ObjectPoolReset clears it so
 * the object can be reused.
 */
using UnityEngine;

public class BalloonController : Prop
{
	/// <summary>
	/// Members 0 to Num - 1 are positions in m_balloonAnimName and m_arrowAnimName, which hold 42
	/// entries each. None is -1 and is rejected before any lookup, and Num only marks the count. A
	/// new member needs an entry at the same position in both arrays.
	/// </summary>
	public enum BalloonType
	{
		None = -1,
		MoveTo_BeachMat = 0,
		MoveTo_Brochure,
		MoveTo_Destination,
		MoveTo_Picture,
		MoveTo_Planning,
		MoveTo_Tickets,
		MoveTo_Hotel,
		MoveTo_Viewfinder,
		MoveTo_Pool,
		MoveTo_Info,
		Request_Brochure,
		Request_Date,
		Request_Passport,
		Request_Flight,
		Request_FlightMeal,
		Request_Flip,
		Request_Pay,
		Request_Photo,
		Request_Tickets,
		Request_Hotel,
		Request_Activities,
		Request_Viewfinder,
		Request_Menu,
		Request_Info,
		Request_FoodPlate_Coconut,
		Request_FoodPlate_Coffee,
		Request_FoodPlate_Salad,
		Request_FoodPlate_Soup,
		Request_FoodPlate_Steak,
		Request_FoodPlate_CheeseCake,
		Request_FoodPlate_FrenchOnion,
		Request_FoodPlate_Chicken,
		Request_FoodPlate_Cheese,
		Request_FoodPlate_CremeBrulee,
		Request_FoodPlate_Bruschetta,
		Request_FoodPlate_Pizza,
		Request_FoodPlate_Spaghetti,
		Request_FoodPlate_Gelato,
		Request_FoodPlate_Latte,
		Request_SeaShell_01,
		Request_SeaShell_02,
		Request_SeaShell_03,
		Num
	}
	
	public PackedSprite	m_balloonSprite			= null;
	public PackedSprite	m_arrowSprite			= null;
	public PackedSprite	m_warningSprite			= null;
	
	/// <summary>
	/// True from ShowBalloon until HideBalloon starts hiding; it gates HideBalloon so a second call
	/// does not restart the shrink.
	/// </summary>
	private bool m_showingBalloon;
	
	/// <summary>
	/// Arguments of the last ShowBalloon call that showed something, replayed by ShowLastBalloon;
	/// None after a pool reset turns that replay into a no-op.
	/// </summary>
	private BalloonType m_lastBalloonType			= BalloonType.None;
	private bool m_lastBalloonAnimateArrow			= false;
	
	// balloon sprite animations
	private static string[] m_balloonAnimName =
	{
		"moveto_beachmat",					// MoveTo_BeachMat
		"moveto_brochure",					// MoveTo_Brochure
		"moveto_destination",				// MoveTo_Destination
		"moveto_picture",					// MoveTo_Picture
		"moveto_planning",					// MoveTo_Planning
		"moveto_tickets",					// MoveTo_Tickets
		"moveto_hotel",						// MoveTo_Hotel
		"moveto_viewfinder",				// MoveTo_Viewfinder
		"moveto_pool",						// MoveTo_Pool
		"moveto_info",						// MoveTo_Info
	
		"request_brochure",					// Request_Brochure
		"request_date",						// Request_Date
		"request_passport",					// Request_Passport
		"request_flight",					// Request_Flight
		"request_flightmeal",				// Request_FlightMeal
		"request_flip",						// Request_Flip
		"request_pay",						// Request_Pay
		"request_photo",					// Request_Photo
		"request_tickets",					// Request_Tickets
		"request_hotel",					// Request_Hotel
		"request_activities",				// Request_Activities
		"request_viewfinder",				// Request_Viewfinder
		"request_menu",						// Request_Menu
		"request_info",						// Request_Info

		"request_foodplate_coconut",       	// Request_FoodPlate_Coconut
		"request_foodplate_coffee",         // Request_FoodPlate_Coffee
		"request_foodplate_salad",       	// Request_FoodPlate_Salad
		"request_foodplate_soup",       	// Request_FoodPlate_Soup
		"request_foodplate_steak",       	// Request_FoodPlate_Steak
		"request_foodplate_cheesecake",   	// Request_FoodPlate_CheeseCake
		"request_foodplate_frenchonion",    // Request_FoodPlate_FrenchOnion
		"request_foodplate_chicken",		// Request_FoodPlate_Chicken
		"request_foodplate_cheese",			// Request_FoodPlate_Cheese
		"request_foodplate_cremebrulee",	// Request_FoodPlate_CremeBrulee
		"request_foodplate_bruschetta",		// Request_FoodPlate_Bruschetta
		"request_foodplate_pizza",			// Request_FoodPlate_Pizza
		"request_foodplate_spaghetti",		// Request_FoodPlate_Spaghetti
		"request_foodplate_gelato",			// Request_FoodPlate_Gelato
		"request_foodplate_latte",			// Request_FoodPlate_Latte
		
		"request_seashell_01",              // Request_SeaShell_01
		"request_seashell_02",              // Request_SeaShell_02
		"request_seashell_03"               // Request_SeaShell_03
	};

	// arrow sprite animations
	private static string[] m_arrowAnimName =
	{
		"arrow_generic",					// MoveTo_BeachMat
		"arrow_brochure",					// MoveTo_Brochure
		"arrow_destination",				// MoveTo_Destination
		"arrow_generic",					// MoveTo_Picture
		"arrow_planning",					// MoveTo_Planning
		"arrow_tickets",					// MoveTo_Tickets
		"arrow_hotel",						// MoveTo_Hotel
		"arrow_generic",					// MoveTo_Viewfinder
		"arrow_generic",					// MoveTo_Pool
		"arrow_generic",					// MoveTo_Info
	
		"arrow_generic",					// Request_Brochure
		"arrow_generic",					// Request_Date
		"arrow_generic",					// Request_Passport
		"arrow_generic",					// Request_Flight
		"arrow_generic",					// Request_FlightMeal
		"arrow_generic",					// Request_Flip
		"arrow_generic",					// Request_Pay
		"arrow_generic",					// Request_Photo
		"arrow_generic",					// Request_Tickets
		"arrow_generic",					// Request_Hotel
		"arrow_generic",					// Request_Activities
		"arrow_generic",					// Request_Viewfinder
		"arrow_generic",					// Request_Menu
		"arrow_generic",					// Request_Info

		"arrow_generic",					// Request_FoodPlate_Coconut
		"arrow_generic",					// Request_FoodPlate_Coffee
		"arrow_generic",					// Request_FoodPlate_Salad
		"arrow_generic",					// Request_FoodPlate_Soup
		"arrow_generic",					// Request_FoodPlate_Steak
		"arrow_generic",					// Request_FoodPlate_CheeseCake
		"arrow_generic",					// Request_FoodPlate_FrenchOnion
		"arrow_generic",					// Request_FoodPlate_Chicken
		"arrow_generic",					// Request_FoodPlate_Cheese
		"arrow_generic",					// Request_FoodPlate_CremeBrulee
		"arrow_generic",					// Request_FoodPlate_Bruschetta
		"arrow_generic",					// Request_FoodPlate_Pizza
		"arrow_generic",					// Request_FoodPlate_Spaghetti
		"arrow_generic",					// Request_FoodPlate_Gelato
		"arrow_generic",					// Request_FoodPlate_Latte
		
		"arrow_generic",                    // Request_SeaShell_01
		"arrow_generic",                    // Request_SeaShell_02
		"arrow_generic",                    // Request_SeaShell_03
	};
	
	/// <summary>
	/// Places the three child sprites at fixed local offsets with different depths. All three
	/// references are dereferenced, so they must be assigned. Update and ShowBalloon later
	/// overwrite the arrow's position.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		// set local position
		m_balloonSprite.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
		m_arrowSprite.transform.localPosition = new Vector3(30.0f, 0.0f, 5.0f);
		m_warningSprite.transform.localPosition = new Vector3(0.0f, 20.0f, 20.0f);
		
		m_showingBalloon = false;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_balloonSprite = null;
		m_arrowSprite = null;
		m_warningSprite = null;
	}
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Deactivates the whole hierarchy and forgets the last balloon, so a pooled instance starts
	/// hidden with nothing to replay.
	/// </summary>
	public void ObjectPoolReset()
	{
		gameObject.SetActiveRecursively(false);
		
		m_showingBalloon = false;
		m_lastBalloonType = BalloonType.None;
		m_lastBalloonAnimateArrow = false;
	}
	
	// Update is called once per frame
	public void Update()
	{
		// set arrow sprite local position
		if(m_arrowSprite.gameObject.active == true)
		{
			// While the arrow is active it follows a shared position from CharacterManager every
			// frame.
			m_arrowSprite.transform.localPosition = CharacterManager.BalloonArrowLocalPosition;
		}
	}
	
	/// <summary>
	/// currentStation is dereferenced, so it must not be null. Service types absent from the
	/// switches leave balloonType at None, and the other overload then ignores the call.
	/// </summary>
	public void ShowBalloon(ServicesManager.ServiceType desiredServiceType, Station currentStation)
	{
		bool animateArrow = false;
		
		if(desiredServiceType == ServicesManager.ServiceType.None)
		{
			return;
		}
		
		BalloonType balloonType = BalloonType.None;
		
		// station provides requested service
		if(currentStation.SatisfiesService(desiredServiceType))
		{
			// The station serves the request, so a request balloon is shown without an arrow.
			switch(desiredServiceType)
			{
				case ServicesManager.ServiceType.Brochure:			balloonType = BalloonType.Request_Brochure;			break;
				case ServicesManager.ServiceType.Date:				balloonType = BalloonType.Request_Date;				break;
				case ServicesManager.ServiceType.Flight:			balloonType = BalloonType.Request_Flight;			break;
				case ServicesManager.ServiceType.FlightMeal:		balloonType = BalloonType.Request_FlightMeal;		break;
				case ServicesManager.ServiceType.Pay:				balloonType = BalloonType.Request_Pay;				break;
				case ServicesManager.ServiceType.Tickets:			balloonType = BalloonType.Request_Tickets;			break;
				case ServicesManager.ServiceType.Hotel:				balloonType = BalloonType.Request_Hotel;			break;
				case ServicesManager.ServiceType.Activities:		balloonType = BalloonType.Request_Activities;		break;
				case ServicesManager.ServiceType.Passport:			balloonType = BalloonType.Request_Passport;			break;
			}
		}
		// station does not provide requested service
		else 
		{
			// The station cannot serve it, so the balloon points elsewhere with an arrow. Several
			// services share one target: Date and Passport both map to MoveTo_Planning, Flight and
			// FlightMeal to MoveTo_Destination, and Hotel and Activities to MoveTo_Hotel.
			animateArrow = true;
			
			switch(desiredServiceType)
			{
				case ServicesManager.ServiceType.Brochure:			balloonType = BalloonType.MoveTo_Brochure;			break;
				case ServicesManager.ServiceType.Pay:				balloonType = BalloonType.Request_Pay;				break;
				case ServicesManager.ServiceType.Date:				balloonType = BalloonType.MoveTo_Planning;			break;
				case ServicesManager.ServiceType.Passport:			balloonType = BalloonType.MoveTo_Planning;			break;
				case ServicesManager.ServiceType.Flight:			balloonType = BalloonType.MoveTo_Destination;		break;
				case ServicesManager.ServiceType.FlightMeal:		balloonType = BalloonType.MoveTo_Destination;		break;
				case ServicesManager.ServiceType.Tickets:			balloonType = BalloonType.MoveTo_Tickets;			break;
				case ServicesManager.ServiceType.Hotel:				balloonType = BalloonType.MoveTo_Hotel;				break;
				case ServicesManager.ServiceType.Activities:		balloonType = BalloonType.MoveTo_Hotel;				break;
			}
		}
		
		// Pay maps to Request_Pay in both branches, and this check keeps it from ever showing an
		// arrow.
		if(balloonType == BalloonType.Request_Pay)
		{
			animateArrow = false;
		}
		
		ShowBalloon(balloonType, animateArrow);
	}
	
	/// <summary>
	/// None returns before any state is touched, so the stored last balloon survives the call.
	/// </summary>
	public void ShowBalloon(BalloonType balloonType, bool animateArrow)
	{
		if(balloonType == BalloonType.None)
		{
			return;
		}

		m_lastBalloonType = balloonType;
		m_lastBalloonAnimateArrow = animateArrow;
		
		// show balloon
		m_balloonSprite.gameObject.SetActiveRecursively(true);
		// Only this object is activated, while the balloon sprite is activated together with its
		// children; the warning sprite keeps whatever state it had, so a hide through Hidden
		// leaves it off.
		gameObject.active = true;
		
		// show / hide arrow
		if(animateArrow == true)
		{
			m_arrowSprite.gameObject.SetActiveRecursively(true);
			// The animation name is looked up by the enum's integer value, and the animation is
			// paused right after PlayAnim; the balloon sprite below is handled the same way.
			m_arrowSprite.PlayAnim(m_arrowAnimName[(int)balloonType], 0);
			m_arrowSprite.PauseAnim();
			m_arrowSprite.transform.localPosition = CharacterManager.BalloonArrowLocalPosition;
		}
		else
		{
			m_arrowSprite.gameObject.SetActiveRecursively(false);
		}
		
		// play balloon anim
		m_balloonSprite.PlayAnim(m_balloonAnimName[(int)balloonType], 0);
		m_balloonSprite.PauseAnim();
		
		// show pop up animation
		gameObject.transform.localScale = m_defaultLocalScale;
		iTween.Stop(gameObject);
		iTween.PunchScale(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));
		
		m_showingBalloon = true;
	}
	
	public void ShowLastBalloon()
	{
		ShowBalloon(m_lastBalloonType, m_lastBalloonAnimateArrow);
	}
	
	/// <summary>
	/// Shrinks to zero over 0.5 seconds, and iTween then calls Hidden by name on this object, so
	/// that method's name must match the "oncomplete" string.
	/// </summary>
	public void HideBalloon()
	{
		if(m_showingBalloon)
		{
			m_showingBalloon = false;
			iTween.Stop(gameObject);
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "z", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "Hidden"));
		}
	}
	
	/// <summary>
	/// Deactivates this object and every child, the arrow and warning sprites included.
	/// </summary>
	public void Hidden()
	{
		gameObject.SetActiveRecursively(false);	
	}
	
	/// <summary>
	/// Switches only the warning sprite's hierarchy and leaves the balloon object's own active
	/// state as it is.
	/// </summary>
	public void ShowWarning(bool value)
	{
		if(value == true)
		{
			m_warningSprite.gameObject.SetActiveRecursively(true);
		}
		else
		{
			m_warningSprite.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Exposes the warning sprite reference, which is null after OnDestroy.
	/// </summary>
	public PackedSprite WarningSprite
	{
		get
		{
			return m_warningSprite;
		}
	}
}
