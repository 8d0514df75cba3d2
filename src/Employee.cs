using UnityEngine;

/// <summary>
/// A member of staff who looks after its own desks, which the player leaves to it.
/// </summary>
public class Employee : Character
{
	public Station[] m_stationsToLookAfter;

	public override void Awake()
	{
		base.Awake();
		m_characterType = CharacterType.Employee;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_stationsToLookAfter = null;
	}

	public override void SpawnedIn()
	{
		m_motionController.ChangeState("Idle");
	}

	public bool IsLookingAfterStation(Station station)
	{
		return System.Array.IndexOf(m_stationsToLookAfter, station) >= 0;
	}
}
