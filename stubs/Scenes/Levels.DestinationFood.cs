// Stand-in for the lost food destination scene (stubs/Scenes): a row of tables, two seats each, where
// the diners sit and ask for the menu and their dishes; above the clerk's walkway the kitchen's pass
// with a plate of each dish on the menu, the garbage, and the barista's desk where the clerk makes
// coffee (the barista game).
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void DestinationFood()
	{
		GameObject prefabs, stations, particles, checkbox;
		GameObject stage = DestinationStage(out prefabs, out stations, out particles, out checkbox);

		for (int i = 0; i < 4; ++i)
		{
			DestinationStation<FoodTableStation>(stations, "FoodTable" + (i + 1), -450.0f + 300.0f * i, -170.0f, checkbox, 2, ServicesManager.ServiceType.Menu, ServicesManager.ServiceType.Food);
		}

		// A plate shows its dish by animation name (frame 0 the picture, frame 1 its highlight), a
		// diner's balloon the wish.
		int numFoodTypes = (int)FoodPlateStation.FoodType.Num;
		UVAnimation[] plates = new UVAnimation[numFoodTypes];
		UVAnimation[] balloons = new UVAnimation[numFoodTypes + 1];
		for (int i = 0; i < numFoodTypes; ++i)
		{
			string dish = ((FoodPlateStation.FoodType)i).ToString().ToLowerInvariant();
			plates[i] = Frames("foodplate_" + dish, 2);
			balloons[i] = Frames("request_foodplate_" + dish, 1);
		}
		balloons[numFoodTypes] = Frames("request_menu", 1);
		GameObject plate = CarriedItemPrefab<FoodPlateStation>(prefabs, "FoodPlate", checkbox, plates).gameObject;

		FoodMakerStation pass = FoodCounter<FoodMakerStation>(stations, "FoodMaker", -450.0f, checkbox);
		pass.m_itemPrefab = plate;
		pass.m_foodTypes = new FoodPlateStation.FoodType[] { FoodPlateStation.FoodType.CheeseCake, FoodPlateStation.FoodType.Steak, FoodPlateStation.FoodType.Soup, FoodPlateStation.FoodType.Salad };
		pass.m_itemSpots = new Transform[pass.m_foodTypes.Length];
		for (int i = 0; i < pass.m_itemSpots.Length; ++i)
		{
			pass.m_itemSpots[i] = Child(pass.gameObject, "FoodSpot" + (i + 1)).transform;
			pass.m_itemSpots[i].localPosition = new Vector3(-150.0f + 100.0f * i, -110.0f, 0.0f);
		}
		FoodCounter<GarbageStation>(stations, "Garbage", 0.0f, checkbox);
		BaristaStation barista = FoodCounter<BaristaStation>(stations, "Barista", 450.0f, checkbox);
		barista.m_drinkPrefab = plate;
		barista.m_drinkOffset = new Vector3(0.0f, -100.0f, 0.0f);

		Customer diner = CustomerPrefab(prefabs);
		diner.m_balloonControllerPrefab.GetComponent<BalloonController>().m_balloonSprite.animations = balloons;
		DestinationCharacters(stage, prefabs, diner);

		// The coffee is made in two gestures: a stroke across the grinder, then one down the steam wand.
		DestinationTypeFoodRoot foodRoot = Add<DestinationTypeFoodRoot>(Root("DestinationTypeRoot"));
		MicroGameBarista coffee = MicroGame<MicroGameBarista>(foodRoot.gameObject, particles, 0);
		coffee.m_gestureControl1 = Gesture(coffee.gameObject, "GestureControl1", new Vector3(-150.0f, 0.0f, 0.0f), new Vector3(150.0f, 0.0f, 0.0f));
		coffee.m_gestureControl2 = Gesture(coffee.gameObject, "GestureControl2", new Vector3(0.0f, 250.0f, 0.0f), new Vector3(0.0f, 50.0f, 0.0f));
		foodRoot.m_microGameBarista = coffee;
		Fill(foodRoot);

		// Every diner asks for the menu, then for two items drawn at random from the pass's four dishes
		// and a coffee.
		GameModeDestinationFood gameMode = Add<GameModeDestinationFood>(DestinationInterface(particles).gameObject);
		gameMode.m_foodSequence = pass.m_foodTypes;
		gameMode.m_requiredRandomFood = new GameModeDestinationFood.FoodInfo[] { new GameModeDestinationFood.FoodInfo { m_foodType = FoodPlateStation.FoodType.Coffee, m_requiredAmount = 1 } };
		gameMode.m_numRequiredItems = 2;
		gameMode.m_satisfactionControllerPrefab = DestinationSatisfactionPrefab(prefabs);
		Fill(gameMode);
	}

	/// <summary>
	/// A counter just above the clerk's walkway, the clerk's spot at its front (below it), so that
	/// the clerk goes between tables and counters along the walkway.
	/// </summary>
	private static T FoodCounter<T>(GameObject stations, string name, float x, GameObject checkbox) where T : Station
	{
		T counter = DestinationStation<T>(stations, name, x, 250.0f, checkbox, 0);
		counter.m_playerLocations[0].m_position = new Vector3(0.0f, -130.0f, 0.0f);
		return counter;
	}
}
