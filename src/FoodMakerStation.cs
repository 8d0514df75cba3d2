using UnityEngine;

/// <summary>
/// The kitchen's pass: a plate of each dish on the menu waits on its spot for the player to carry
/// it to a diner.
/// </summary>
public class FoodMakerStation : ItemMakerStation
{
	// The dish of each spot.
	public FoodPlateStation.FoodType[] m_foodTypes = null;

	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.FoodMaker;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_foodTypes = null;
	}

	protected override void Stock(GameObject item, int spotIndex)
	{
		FoodPlateStation foodPlate = item.GetComponent<FoodPlateStation>();
		foodPlate.FoodPlateType = m_foodTypes[spotIndex];
		foodPlate.SpawnedIn(gameObject);
	}

	// Sent by a plate of this pass when the player picks it up.
	private void PlayerPickedUpFoodPlate(FoodPlateStation foodPlate)
	{
		LayItem(System.Array.IndexOf(m_foodTypes, foodPlate.FoodPlateType));
	}
}
