/*
 * Keeps the trophy catalogue, records unlocks in the current player profile and queues unlock
 * pop-ups. Game code calls UnlockTrophies with an event kind, and the matching private check reads
 * profile, location or shop state and calls UnlockTrophy. UnlockTrophy saves the unlock through
 * ProfileManager and appends the trophy to a queue. Each frame, Update hands the oldest queued
 * trophy to the TrophyUnlockNotifier whenever that notifier's object is inactive, so several
 * unlocks are shown one after another. One instance is reached through Instance and survives scene
 * loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrophyManager : Base
{
	/// <summary>
	/// Values run from 0 upward in blocks of eight per location. They are used directly as indexes
	/// into m_trophyInfo and, plus one, as icon frame numbers, so their order and count must match
	/// that table and the icon animation.
	/// </summary>
	public enum TrophyType
	{
		// Locatsion 1
		Trophy01_Location01_Earnings = 0,
		Trophy02_Location01_ReadyForTakeoff,
		Trophy03_Location01_5Star,
		Trophy04_Location01_SellOut,
		Trophy05_Location01_FruitNinja,
		Trophy06_Location01_NYCheeseCake,
		Trophy07_Location01_FocusFalls,
		Trophy08_Location01_DoTheDarwin,
		
		// Locatsion 2
		Trophy09_Location02_Earnings,
		Trophy10_Location02_NestEgg,
		Trophy11_Location02_5Star,
		Trophy12_Location02_SellOut,
		Trophy13_Location02_PoolParty,
		Trophy14_Location02_BirdWatcher,
		Trophy15_Location02_ReggaeRhythm,
		Trophy16_Location02_BaristaBlitz,
		
		// Locatsion 3
		Trophy17_Location03_Service,
		Trophy18_Location03_ExtendedVacation,
		Trophy19_Location03_5Star,
		Trophy20_Location03_SellOut,
		Trophy21_Location03_CoastalCollector,
		Trophy22_Location03_Vegetarian,
		Trophy23_Location03_DanceTheNightAway,
		Trophy24_Location03_Bigfoot,
		
		/// <summary>
		/// Not a trophy: loops use it as the number of values, which is 24, so new trophies go
		/// above it.
		/// </summary>
		Num
	}
	
	/// <summary>
	/// Static description of one trophy. The id string is the key under which the profile stores
	/// its unlock, and the two other strings are text keys that TextManager resolves when the
	/// trophy is shown.
	/// </summary>
	public class TrophyInfo
	{
		public TrophyType	m_trophyType;
		public string		m_trophyId;
		public string		m_titleString;
		public string		m_descriptionString;
	
		public TrophyInfo(TrophyType trophyType, string trophyId, string titleString, string descriptionString)
		{
			m_trophyType = trophyType;
			m_trophyId = trophyId;
			m_titleString = titleString;
			m_descriptionString = descriptionString;
		}
	}

	/// <summary>
	/// Not set in this file. Update dereferences it as soon as the queue is non-empty, so it must
	/// be assigned before any unlock happens.
	/// </summary>
	public TrophyUnlockNotifier m_trophyUnlockNotifier;
	
	/// <summary>
	/// First-in, first-out list of unlocked trophies still waiting for their pop-up. UnlockTrophy
	/// fills it and Update drains it one entry per frame. It is created in Awake and dropped in
	/// OnDestroy.
	/// </summary>
	private List<TrophyType> m_trophyNotifiersToShow;
		
	public const int Trophy01_Location01_Earnings_Value = 1500;
	public const int Trophy05_Location01_FruitNinja_Value = 4;
	public const int Trophy06_Location01_NYCheeseCake_Value = 8;
	public const int Trophy07_Location01_FocusFalls_Value = 10;
	public const int Trophy08_Location01_DoTheDarwin_Value = 40;
	public const int Trophy09_Location02_Earnings_Value = 3000;
	/// <summary>
	/// Always indexed by (int)TrophyType, so entry i must describe enum value i. A reordered or
	/// missing entry would give a trophy the wrong id, text and saved state.
	/// </summary>
	public TrophyInfo[] m_trophyInfo = new TrophyInfo[]
	{
		new TrophyInfo(TrophyType.Trophy01_Location01_Earnings, "trophy01",
							"STR_TROPHY_NAME_01_01", "STR_TROPHY_DESCRIPTION_01_01"),
		
		new TrophyInfo(TrophyType.Trophy02_Location01_ReadyForTakeoff, "trophy02",
							"STR_TROPHY_NAME_01_02", "STR_TROPHY_DESCRIPTION_01_02"),
						
		new TrophyInfo(TrophyType.Trophy03_Location01_5Star, "trophy03", 
							"STR_TROPHY_NAME_01_03", "STR_TROPHY_DESCRIPTION_01_03"),
						
		new TrophyInfo(TrophyType.Trophy04_Location01_SellOut, "trophy04", 
							"STR_TROPHY_NAME_01_04", "STR_TROPHY_DESCRIPTION_01_04"),
						
		new TrophyInfo(TrophyType.Trophy05_Location01_FruitNinja, "trophy05", 
							"STR_TROPHY_NAME_01_05", "STR_TROPHY_DESCRIPTION_01_05"),
	
		new TrophyInfo(TrophyType.Trophy06_Location01_NYCheeseCake, "trophy06", 
							"STR_TROPHY_NAME_01_06", "STR_TROPHY_DESCRIPTION_01_06"),
						
		new TrophyInfo(TrophyType.Trophy07_Location01_FocusFalls, "trophy07", 
							"STR_TROPHY_NAME_01_07", "STR_TROPHY_DESCRIPTION_01_07"),
	
		new TrophyInfo(TrophyType.Trophy08_Location01_DoTheDarwin, "trophy08", 
							"STR_TROPHY_NAME_01_08", "STR_TROPHY_DESCRIPTION_01_08"),

		
		new TrophyInfo(TrophyType.Trophy09_Location02_Earnings, "trophy09", 
							"STR_TROPHY_NAME_02_01", "STR_TROPHY_DESCRIPTION_02_01"),
		
		new TrophyInfo(TrophyType.Trophy10_Location02_NestEgg, "trophy10", 
							"STR_TROPHY_NAME_02_02", "STR_TROPHY_DESCRIPTION_02_02"),
						
		new TrophyInfo(TrophyType.Trophy11_Location02_5Star, "trophy11", 
							"STR_TROPHY_NAME_02_03", "STR_TROPHY_DESCRIPTION_02_03"),
						
		new TrophyInfo(TrophyType.Trophy12_Location02_SellOut, "trophy12", 
							"STR_TROPHY_NAME_02_04", "STR_TROPHY_DESCRIPTION_02_04"),
						
		new TrophyInfo(TrophyType.Trophy13_Location02_PoolParty, "trophy13", 
							"STR_TROPHY_NAME_02_05", "STR_TROPHY_DESCRIPTION_02_05"),
	
		new TrophyInfo(TrophyType.Trophy14_Location02_BirdWatcher, "trophy14", 
							"STR_TROPHY_NAME_02_06", "STR_TROPHY_DESCRIPTION_02_06"),
						
		new TrophyInfo(TrophyType.Trophy15_Location02_ReggaeRhythm, "trophy15", 
							"STR_TROPHY_NAME_02_07", "STR_TROPHY_DESCRIPTION_02_07"),
	
		new TrophyInfo(TrophyType.Trophy16_Location02_BaristaBlitz, "trophy16", 
							"STR_TROPHY_NAME_02_08", "STR_TROPHY_DESCRIPTION_02_08"),
		
		
		new TrophyInfo(TrophyType.Trophy17_Location03_Service, "trophy17", 
							"STR_TROPHY_NAME_03_01", "STR_TROPHY_DESCRIPTION_03_01"),
		
		new TrophyInfo(TrophyType.Trophy18_Location03_ExtendedVacation, "trophy18", 
							"STR_TROPHY_NAME_03_02", "STR_TROPHY_DESCRIPTION_03_02"),
						
		new TrophyInfo(TrophyType.Trophy19_Location03_5Star, "trophy19", 
							"STR_TROPHY_NAME_03_03", "STR_TROPHY_DESCRIPTION_03_03"),
						
		new TrophyInfo(TrophyType.Trophy20_Location03_SellOut, "trophy20", 
							"STR_TROPHY_NAME_03_04", "STR_TROPHY_DESCRIPTION_03_04"),
						
		new TrophyInfo(TrophyType.Trophy21_Location03_CoastalCollector, "trophy21", 
							"STR_TROPHY_NAME_03_05", "STR_TROPHY_DESCRIPTION_03_05"),
	
		new TrophyInfo(TrophyType.Trophy22_Location03_Vegetarian, "trophy22", 
							"STR_TROPHY_NAME_03_06", "STR_TROPHY_DESCRIPTION_03_06"),
						
		new TrophyInfo(TrophyType.Trophy23_Location03_DanceTheNightAway, "trophy23", 
							"STR_TROPHY_NAME_03_07", "STR_TROPHY_DESCRIPTION_03_07"),
	
		new TrophyInfo(TrophyType.Trophy24_Location03_Bigfoot, "trophy24", 
							"STR_TROPHY_NAME_03_08", "STR_TROPHY_DESCRIPTION_03_08"),
	};
						
	// TrophyManager
	
	private static TrophyManager m_instance = null;
	/// <summary>
	/// Lazy singleton. The first access looks for an existing component in the scene; if there is
	/// none, it creates a GameObject named TrophyManager that carries a new one. Later accesses
	/// return the cached reference until OnDestroy or OnApplicationQuit clears it.
	/// </summary>
	public static TrophyManager Instance
	{
		get
		{
	        if(m_instance == null)
	        {
	            m_instance = FindObjectOfType(typeof(TrophyManager)) as TrophyManager;
				if (m_instance == null)
				{
					GameObject newInstanceObject = new GameObject("TrophyManager");
					m_instance = newInstanceObject.AddComponent<TrophyManager>();
				}
			}
			return m_instance;
		}
	}

	private void OnApplicationQuit()
	{
		// Clears the cached reference at quit so Instance stops returning an object that is being
		// torn down.
		m_instance = null;
	}

	public override void Awake()
	{
		base.Awake();
		
		// The queue exists only after Awake, and UnlockTrophy adds to it without a null check, so
		// unlocks must not arrive before this runs.
		m_trophyNotifiersToShow = new List<TrophyType>();
		
		// Keeps the manager and its pending queue alive across scene changes.
		DontDestroyOnLoad(gameObject);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	
		m_trophyUnlockNotifier = null;
		
		m_trophyNotifiersToShow = null;
	
		m_instance = null;
	}
	
	public void Update()
	{		
		// Debug shortcut: each F3 press unlocks only the first still-locked trophy in enum order,
		// which also queues its pop-up. For example, with trophies 1 and 2 locked, one press
		// unlocks trophy 1 only.
		if (Global.CheatEnabled() && Input.GetKeyDown(KeyCode.F3))
		{
			for (int i = 0; i < (int)TrophyType.Num; ++i)
			{
				if (IsTrophyUnlocked((TrophyType)i) == false)
				{
					UnlockTrophy((TrophyType)i);
					break;
				}
			}
		}
		
		// The null check covers the time after OnDestroy. Testing whether the notifier is active
		// means a new pop-up starts only once the previous one has closed and deactivated itself,
		// so queued unlocks appear one at a time in unlock order.
		if (m_trophyNotifiersToShow != null)
		{
			if (m_trophyNotifiersToShow.Count > 0 && m_trophyUnlockNotifier.gameObject.active == false)
			{
				TrophyType trophyType = m_trophyNotifiersToShow[0];
				m_trophyNotifiersToShow.RemoveAt(0);
				
				m_trophyUnlockNotifier.ShowWindow(trophyType);			
			}	
		}
	}

	/// <summary>
	/// Looks up the profile record by the trophy's id. An existing unlocked record makes the call a
	/// no-op, so repeated calls neither rewrite the profile nor queue a second pop-up.
	/// </summary>
	public void UnlockTrophy(TrophyType trophyType)
	{
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		
		ProfileManager.PlayerProfile.TrophyData trophyData = playerProfile.GetTrophyData(m_trophyInfo[(int)trophyType].m_trophyId);
		if (trophyData != null && trophyData.m_isUnlocked == true)
		{
			return;
		}
		
		// A new record is built rather than editing the one found, and AddTrophyData stores it
		// under the id.
		trophyData = new ProfileManager.PlayerProfile.TrophyData();
		trophyData.m_isUnlocked = true;
	
		playerProfile.AddTrophyData(m_trophyInfo[(int)trophyType].m_trophyId, trophyData);
	
		// Writes the profiles on every new unlock, before the pop-up is queued.
		ProfileManager.Instance.WriteProfiles();
		
		m_trophyNotifiersToShow.Add(trophyType);
	}
	
	/// <summary>
	/// True only when the current profile has a record for the trophy's id with m_isUnlocked set; a
	/// missing record counts as locked.
	/// </summary>
	public bool IsTrophyUnlocked(TrophyType trophyType)
	{
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		
		ProfileManager.PlayerProfile.TrophyData trophyData = playerProfile.GetTrophyData(m_trophyInfo[(int)trophyType].m_trophyId);
		if (trophyData != null && trophyData.m_isUnlocked == true)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Kinds of game event after which trophy conditions are rechecked; callers pass one of these
	/// to UnlockTrophies.
	/// </summary>
	public enum UnlockType
	{
		WorldMapLogBookStart,
		ShopPurchase,
		CarreerFlightTallyFinished,
	}
	
	/// <summary>
	/// Routes each event kind to its check; a value not listed here does nothing.
	/// </summary>
	public void UnlockTrophies(UnlockType unlockType)
	{
		switch (unlockType)
		{
			case UnlockType.WorldMapLogBookStart:
				UnlockTrophiesWorldMapLogBookStart();
				break;
			
			case UnlockType.ShopPurchase:
				UnlockTrophiesShopPurchase();
				break;
			
			case UnlockType.CarreerFlightTallyFinished:
				UnlockTrophiesCareerFlightTallyFinished();
				break;
		}
	}
	
	/// <summary>
	/// The NestEgg value is the money threshold checked in UnlockTrophiesWorldMapLogBookStart.
	/// </summary>
	public const int	Trophy10_Location02_NestEgg_Value = 20000;
	public const int	Trophy15_Location02_ReggaeRhythm_Value = 50;
	public const int	Trophy16_Location02_BaristaBlitz_Value = 5;
	public const int	Trophy17_Location03_Service_Value = 12;
	public const int	Trophy21_Location03_CoastalCollector_Value = 10;
	public const int	Trophy23_Location03_DanceTheNightAway_Value = 60;
	/// <summary>
	/// Checks only the current location. A service rank of Rank5 or above unlocks that location's
	/// 5-star trophy. At location 2, money available of at least 20000 also unlocks NestEgg. Each
	/// check is skipped once its trophy is unlocked.
	/// </summary>
	private void UnlockTrophiesWorldMapLogBookStart()
	{
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
	
		if (Game.CurrentLocation == Global.LocationType.Location1)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy03_Location01_5Star) == false)
			{
				if (playerProfile.GetServiceRank(Game.CurrentLocation) >= RankManager.ServiceRank.Rank5)
				{
					UnlockTrophy(TrophyType.Trophy03_Location01_5Star);
				}
			}
		}
		else if (Game.CurrentLocation == Global.LocationType.Location2)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy10_Location02_NestEgg) == false)
			{
				if (playerProfile.GetMoneyAvailable(Game.CurrentLocation) >= Trophy10_Location02_NestEgg_Value)
				{
					UnlockTrophy(TrophyType.Trophy10_Location02_NestEgg);
				}
			}
			
			if (IsTrophyUnlocked(TrophyType.Trophy11_Location02_5Star) == false)
			{
				if (playerProfile.GetServiceRank(Game.CurrentLocation) >= RankManager.ServiceRank.Rank5)
				{
					UnlockTrophy(TrophyType.Trophy11_Location02_5Star);
				}
			}
		}
		else if (Game.CurrentLocation == Global.LocationType.Location3)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy19_Location03_5Star) == false)
			{
				if (playerProfile.GetServiceRank(Game.CurrentLocation) >= RankManager.ServiceRank.Rank5)
				{
					UnlockTrophy(TrophyType.Trophy19_Location03_5Star);
				}
			}
		}
	}
	
	/// <summary>
	/// For the current location, unlocks its SellOut trophy when the current screen is a ShopScreen
	/// whose shop root reports that every item is purchased. Any other screen, or a null root,
	/// leaves the trophy locked until a later purchase event.
	/// </summary>
	private void UnlockTrophiesShopPurchase()
	{
		if (Game.CurrentLocation == Global.LocationType.Location1)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy04_Location01_SellOut) == false)
			{
				Screen screen = ScreenManager.Instance.CurrentScreen;
				if (screen != null && screen is ShopScreen)
				{
					ShopRoot shopRoot = ((ShopScreen)screen).ShopRoot;
					if (shopRoot != null)
					{
						if (shopRoot.m_shop.PurchasedAllItems == true)
						{
							UnlockTrophy(TrophyType.Trophy04_Location01_SellOut);
						}
					}
				}
			}
		}
		else if (Game.CurrentLocation == Global.LocationType.Location2)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy12_Location02_SellOut) == false)
			{
				Screen screen = ScreenManager.Instance.CurrentScreen;
				if (screen != null && screen is ShopScreen)
				{
					ShopRoot shopRoot = ((ShopScreen)screen).ShopRoot;
					if (shopRoot != null)
					{
						if (shopRoot.m_shop.PurchasedAllItems == true)
						{
							UnlockTrophy(TrophyType.Trophy12_Location02_SellOut);
						}
					}
				}
			}
		}
		else if (Game.CurrentLocation == Global.LocationType.Location3)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy20_Location03_SellOut) == false)
			{
				Screen screen = ScreenManager.Instance.CurrentScreen;
				if (screen != null && screen is ShopScreen)
				{
					ShopRoot shopRoot = ((ShopScreen)screen).ShopRoot;
					if (shopRoot != null)
					{
						if (shopRoot.m_shop.PurchasedAllItems == true)
						{
							UnlockTrophy(TrophyType.Trophy20_Location03_SellOut);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Location 1: any available destination whose saved flight at that location carried at least
	/// the maximum seat count unlocks ReadyForTakeoff, and the loop stops at the first such flight.
	/// Location 3: at least 4 such full flights are needed, so 4 of 5 destinations full unlocks
	/// ExtendedVacation but 3 does not. Destinations with no flight data are skipped, and location
	/// 2 has no check here.
	/// </summary>
	private void UnlockTrophiesCareerFlightTallyFinished()
	{
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
	
		if (Game.CurrentLocation == Global.LocationType.Location1)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy02_Location01_ReadyForTakeoff) == false)
			{
				Global.FlightDestinationType[] flightDestinationTypeArray = Global.GetAvailableFlightDestinationTypeArray();
				foreach (Global.FlightDestinationType flightDestinationType in flightDestinationTypeArray)
				{
					ProfileManager.PlayerProfile.FlightData flightData = playerProfile.GetFlightData(Game.CurrentLocation, flightDestinationType);
					if (flightData != null)
					{
						if (flightData.m_numPassengers >= Global.GetMaxPlaneSeats())
						{
							UnlockTrophy(TrophyType.Trophy02_Location01_ReadyForTakeoff);
							break;
						}
					}
				}
			}
		}
		else if (Game.CurrentLocation == Global.LocationType.Location3)
		{
			if (IsTrophyUnlocked(TrophyType.Trophy18_Location03_ExtendedVacation) == false)
			{
				Global.FlightDestinationType[] flightDestinationTypeArray = Global.GetAvailableFlightDestinationTypeArray();
				
				int numMaxPassengerCountFlights = 0;
				foreach (Global.FlightDestinationType flightDestinationType in flightDestinationTypeArray)
				{
					ProfileManager.PlayerProfile.FlightData flightData = playerProfile.GetFlightData(Game.CurrentLocation, flightDestinationType);
					if (flightData != null)
					{
						if (flightData.m_numPassengers >= Global.GetMaxPlaneSeats())
						{
							++numMaxPassengerCountFlights;
						}
					}
				}
	
				if (numMaxPassengerCountFlights >= 4)
				{
					UnlockTrophy(TrophyType.Trophy18_Location03_ExtendedVacation);
				}
			}
		}
	}
	
	/// <summary>
	/// Empty; calling it has no effect.
	/// </summary>
	public void SyncUpTrophies()
	{
	}
}
