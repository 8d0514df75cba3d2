using UnityEngine;

/// <summary>
/// A desk where the player makes a drink in a micro-game and takes it along for a guest (the beach
/// bar, the barista). A drink the player has no free hand for stays on the counter until it is
/// picked up.
/// </summary>
public abstract class DrinkMakerStation : Station
{
	public GameObject m_drinkPrefab = null;
	// Where a made drink stands, in the desk's local space.
	public Vector3 m_drinkOffset;

	private FoodPlateStation m_drinkOnCounter = null;

	protected abstract FoodPlateStation.FoodType DrinkType { get; }

	protected abstract BaseMicroGame DrinkMicroGame { get; }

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
		m_showingMicroGame = true;
		ShowMicroGame(DrinkMicroGame, null);
	}

	/// <summary>
	/// The micro-game ends through FinishedMicroGameWithResult, which clears m_showingMicroGame.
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
		m_drinkOnCounter.FoodPlateType = DrinkType;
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
