using UnityEngine;

/// <summary>
/// The beach bar: the player makes a coconut drink here in the slush micro-game and takes it along
/// for a tourist. A drink the player has no free hand for stays on the counter until it is picked up.
/// </summary>
public class BeachDrinkMakerStation : Station
{
	public GameObject m_drinkPrefab = null;
	// Where a made drink stands, in the bar's local space.
	public Vector3 m_drinkOffset;

	private FoodPlateStation m_drinkOnCounter = null;

	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.BeachDrinkMaker;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_drinkPrefab = null;
		m_drinkOnCounter = null;
	}

	/// <summary>
	/// Only the player makes drinks, one at a time, and only while the counter is clear.
	/// </summary>
	public override bool CanPerformActionAtEmptyStation(Character character)
	{
		return character is Player && m_drinkOnCounter == null && !m_showingMicroGame;
	}

	public override void StartPerformingActionAtEmptyStation()
	{
		DestinationTypeBeachRoot beachRoot = (DestinationTypeBeachRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot;

		// The hint pointing at the bar has done its job once the first drink is started.
		ProfileManager.Instance.CurrentPlayerProfile.SetHasSeenTutorial(Global.TutorialType.DestinationBeachStartSlush, true);
		beachRoot.m_startSlushTutorial.SetActiveRecursively(false);

		m_showingMicroGame = true;
		ShowMicroGame(beachRoot.m_microGameSlush, null);
	}

	/// <summary>
	/// The slush game ends through FinishedMicroGameWithResult, which clears m_showingMicroGame.
	/// </summary>
	public override bool IsFinishedPerformingActionAtEmptyStation()
	{
		return !m_showingMicroGame;
	}

	public override void FinishPerformingActionAtEmptyStation()
	{
		GameObject drink = ObjectPoolManager.Instance.CreatePooled(m_drinkPrefab, transform.TransformPoint(m_drinkOffset), Quaternion.identity);
		drink.transform.parent = transform;

		m_drinkOnCounter = drink.GetComponent<FoodPlateStation>();
		m_drinkOnCounter.FoodPlateType = FoodPlateStation.FoodType.Coconut;
		m_drinkOnCounter.SpawnedIn(gameObject);

		// The player takes the drink at once when a hand is free.
		m_drinkOnCounter.FinishPerformingActionAtEmptyStation();
	}

	// Sent by the drink when the player picks it up.
	private void PlayerPickedUpFoodPlate(FoodPlateStation drink)
	{
		if (drink == m_drinkOnCounter)
		{
			m_drinkOnCounter = null;
		}
	}
}
