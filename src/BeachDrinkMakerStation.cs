using UnityEngine;

/// <summary>
/// The beach bar: the player makes a coconut drink here in the slush micro-game and takes it along
/// for a tourist.
/// </summary>
public class BeachDrinkMakerStation : DrinkMakerStation
{
	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.BeachDrinkMaker;
	}

	protected override FoodPlateStation.FoodType DrinkType
	{
		get { return FoodPlateStation.FoodType.Coconut; }
	}

	protected override BaseMicroGame DrinkMicroGame
	{
		get { return BeachRoot.m_microGameSlush; }
	}

	private DestinationTypeBeachRoot BeachRoot
	{
		get { return (DestinationTypeBeachRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot; }
	}

	public override void StartPerformingActionAtEmptyStation()
	{
		// The hint pointing at the bar has done its job once the first drink is started.
		ProfileManager.Instance.CurrentPlayerProfile.SetHasSeenTutorial(Global.TutorialType.DestinationBeachStartSlush, true);
		BeachRoot.m_startSlushTutorial.SetActiveRecursively(false);

		base.StartPerformingActionAtEmptyStation();
	}
}
