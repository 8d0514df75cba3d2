/*
 * Keeps a registry of the scene's stations grouped by StationType and answers searches for a
 * station a character can use. Instance returns a manager already in the scene, or creates one on
 * a new object. Awake has every ShopItem create its in-game version before the stations are
 * collected, so whatever those calls create is already in the scene for the search; stations added
 * later are not registered. Every finder filters one type's list with Station.CheckAvailability
 * and differs only in how it picks among the results.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationManager : Base
{
	private static StationManager m_instance = null;
	public static StationManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(StationManager)) as StationManager;
				if (m_instance == null)
				{
					GameObject go = new GameObject("StationManager");
					m_instance = go.AddComponent<StationManager> ();
				}
			}
			return m_instance;
		}
	}
	
	/// <summary>
	/// Drops the reference on quit; a later access finds the scene's manager again, or creates one.
	/// </summary>
	private void OnApplicationQuit() 
	{
		m_instance = null;
	}
	
	private Station[] m_stations;
	public static Station[] Stations { get { return Instance.m_stations; } }
	/// <summary>
	/// Indexed by (int)StationType. An entry stays null for a type with no station in the scene,
	/// and every finder treats that as none found.
	/// </summary>
	private List<Station>[] m_stationsOfType;
	
	public StationManager()
	{
	}

	public override void Awake()
	{
		base.Awake();
		
		ShopItem[] shopItems = FindObjectsOfType(typeof(ShopItem)) as ShopItem[];
		foreach (ShopItem shopItem in shopItems)
		{
			shopItem.CreateInGameVersion();
		}
		
		// find all the stations in the scene
		m_stations = FindObjectsOfType(typeof(Station)) as Station[];
		
		// make a list of each type of station
		m_stationsOfType = new List<Station>[(int)(Station.StationType.Num)];
		foreach (Station station in m_stations)
		{
			int index = (int)(station.Type);
			if (m_stationsOfType[index] == null)
			{
				m_stationsOfType[index] = new List<Station>();
			}
			m_stationsOfType[index].Add(station);
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_stations = null;
		m_stationsOfType = null;
		m_instance = null;
	}
	
	/// <summary>
	/// Nearest available station by squared distance to the character; on a tie the earlier station
	/// in search order stays.
	/// </summary>
	public Station FindClosestAvailableStationOfTypeForCharacter(Station.StationType stationType, Character character)
	{
		if (m_stationsOfType[(int)stationType] == null)
		{
			return null;
		}
		if (m_stationsOfType[(int)stationType].Count <= 0)
		{
			return null;
		}
		
		List<Station> availableStations = new List<Station>();
		foreach (Station station in m_stationsOfType[(int)stationType])
		{
			if (station.CheckAvailability(character))
			{
				availableStations.Add(station);
			}
		}
		if (availableStations.Count <= 0)
		{
			return null;
		}
		
		// Starts at 0, but the retVal == null test makes the first station win regardless, so this
		// value never decides the choice.
		float currentDistSqr = 0.0f;
		float distSqr;
		Station retVal = null;
		
		foreach (Station station in availableStations)
		{
			distSqr = (station.Position - character.Position).sqrMagnitude;
			if (retVal == null ||
				distSqr < currentDistSqr)
			{
				currentDistSqr = distSqr;
				retVal = station;
			}				
		}
		return retVal;
	}
	
	/// <summary>
	/// Same search, but by character type and a given position instead of a character instance.
	/// </summary>
	public Station FindClosestAvailableStationOfTypeForCharacter(Station.StationType stationType, Character.CharacterType characterType, Vector3 position)
	{
		if (m_stationsOfType[(int)stationType] == null)
		{
			return null;
		}
		if (m_stationsOfType[(int)stationType].Count <= 0)
		{
			return null;
		}
		
		List<Station> availableStations = new List<Station>();
		foreach (Station station in m_stationsOfType[(int)stationType])
		{
			if (station.CheckAvailability(characterType))
			{
				availableStations.Add(station);
			}
		}
		if (availableStations.Count <= 0)
		{
			return null;
		}
		
		float currentDistSqr = 0.0f;
		float distSqr;
		Station retVal = null;
		
		foreach (Station station in availableStations)
		{
			distSqr = (station.Position - position).sqrMagnitude;
			if (retVal == null ||
				distSqr < currentDistSqr)
			{
				currentDistSqr = distSqr;
				retVal = station;
			}				
		}
		return retVal;
	}
	
	/// <summary>
	/// First available station in list order, with no distance check.
	/// </summary>
	public Station FindAvailableStationOfType(Station.StationType stationType, Character.CharacterType characterType)
	{
		if (m_stationsOfType[(int)stationType] == null)
		{
			return null;
		}
		if (m_stationsOfType[(int)stationType].Count <= 0)
		{
			return null;
		}
		
		foreach (Station station in m_stationsOfType[(int)stationType])
		{
			if (station.CheckAvailability(characterType))
			{
				return station;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Uniform pick among available stations; the int form of Random.Range excludes the upper
	/// bound, so the index stays in range.
	/// </summary>
	public Station FindRandomAvailableStationOfType(Station.StationType stationType, Character.CharacterType characterType)
	{
		if (m_stationsOfType[(int)stationType] == null)
		{
			return null;
		}
		if (m_stationsOfType[(int)stationType].Count <= 0)
		{
			return null;
		}
		
		List<Station> availableStations = new List<Station>();
		foreach (Station station in m_stationsOfType[(int)stationType])
		{
			if (station.CheckAvailability(characterType))
			{
				availableStations.Add(station);
			}
		}
		if (availableStations.Count <= 0)
		{
			return null;
		}
		return availableStations[Random.Range(0, availableStations.Count)];
	}
	
	/// <summary>
	/// Like FindAvailableStationOfType, but the station also needs zero customer reservations;
	/// NumReservations counts only customers, so player reservations do not matter.
	/// </summary>
	public Station FindAvailableEmptyStationOfType(Station.StationType stationType, Character.CharacterType characterType)
	{
		if (m_stationsOfType[(int)stationType] == null)
		{
			return null;
		}
		if (m_stationsOfType[(int)stationType].Count <= 0)
		{
			return null;
		}
		
		foreach (Station station in m_stationsOfType[(int)stationType])
		{
			if (station.CheckAvailability(characterType) &&
				station.NumReservations <= 0)
			{
				return station;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Null for a type with no stations. The returned list is the manager's own, so changes to it
	/// affect later searches.
	/// </summary>
	public List<Station> GetStationsOfType(Station.StationType type)
	{
		return m_stationsOfType[(int)type];
	}
}
