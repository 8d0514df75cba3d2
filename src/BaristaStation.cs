using UnityEngine;

/// <summary>
/// The barista desk of the food destination: the player makes a coffee here in the barista
/// micro-game and takes it along for a diner.
/// </summary>
public class BaristaStation : DrinkMakerStation
{
	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.Barista;
	}

	protected override FoodPlateStation.FoodType DrinkType
	{
		get { return FoodPlateStation.FoodType.Coffee; }
	}

	protected override BaseMicroGame DrinkMicroGame
	{
		get { return ((DestinationTypeFoodRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot).m_microGameBarista; }
	}
}
