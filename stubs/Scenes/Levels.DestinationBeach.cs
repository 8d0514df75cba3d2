// Stand-in for the lost beach destination scene (stubs/Scenes): a row of umbrellas above the walkway,
// where the tourists settle; above them the mats and the pool they are dragged to; at the top the bar
// where the clerk makes coconut drinks (the slush game) and the sand where the sea shells lie. The
// suntan turn is a gesture game shown over the tourist.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void DestinationBeach()
	{
		GameObject prefabs, stations, particles, checkbox;
		GameObject stage = DestinationStage(out prefabs, out stations, out particles, out checkbox);

		for (int i = 0; i < 4; ++i)
		{
			DestinationStation<BeachUmbrellaStation>(stations, "BeachUmbrella" + (i + 1), -450.0f + 300.0f * i, -170.0f, checkbox, 1, ServicesManager.ServiceType.Food, ServicesManager.ServiceType.SeaShell);
		}
		for (int i = 0; i < 3; ++i)
		{
			DestinationStation<BeachMatStation>(stations, "BeachMat" + (i + 1), -450.0f + 300.0f * i, 100.0f, checkbox, 1, ServicesManager.ServiceType.Suntan, ServicesManager.ServiceType.SuntanTurn, ServicesManager.ServiceType.Food, ServicesManager.ServiceType.SeaShell);
		}
		DestinationStation<PoolStation>(stations, "Pool", 450.0f, 100.0f, checkbox, 2, ServicesManager.ServiceType.Pool, ServicesManager.ServiceType.Food);

		// Frame 0 of a drink or shell is its picture, frame 1 its highlight.
		BeachDrinkMakerStation bar = DestinationStation<BeachDrinkMakerStation>(stations, "DrinkMaker", -550.0f, 400.0f, checkbox, 0);
		bar.m_drinkPrefab = CarriedItemPrefab<FoodPlateStation>(prefabs, "Coconut", checkbox, Frames("foodplate_coconut", 2)).gameObject;
		bar.m_drinkOffset = new Vector3(0.0f, -100.0f, 0.0f);
		SeaShellMakerStation sand = DestinationStation<SeaShellMakerStation>(stations, "SeaShellMaker", 550.0f, 400.0f, checkbox, 0);
		sand.m_itemPrefab = CarriedItemPrefab<SeaShellStation>(prefabs, "SeaShell", checkbox, Frames("seashell_01", 2), Frames("seashell_02", 2), Frames("seashell_03", 2)).gameObject;
		sand.m_itemSpots = new Transform[3];
		for (int i = 0; i < 3; ++i)
		{
			sand.m_itemSpots[i] = Child(sand.gameObject, "SeaShellSpot" + (i + 1)).transform;
			sand.m_itemSpots[i].localPosition = new Vector3(-100.0f + 100.0f * i, -110.0f, 0.0f);
		}
		// A tourist's balloon shows its wish by the animation it plays.
		Customer tourist = CustomerPrefab(prefabs);
		tourist.m_balloonControllerPrefab.GetComponent<BalloonController>().m_balloonSprite.animations = new UVAnimation[] { Frames("moveto_beachmat", 1), Frames("moveto_pool", 1), Frames("request_flip", 1), Frames("request_foodplate_coconut", 1), Frames("request_seashell_01", 1), Frames("request_seashell_02", 1), Frames("request_seashell_03", 1) };
		DestinationCharacters(stage, prefabs, tourist);

		// The drink is made in two gestures: a slice across the coconut, then a squirt down into it.
		DestinationTypeBeachRoot beachRoot = Add<DestinationTypeBeachRoot>(Root("DestinationTypeRoot"));
		MicroGameSlush slush = MicroGame<MicroGameSlush>(beachRoot.gameObject, particles, 1);
		slush.m_gestureControl1 = Gesture(slush.gameObject, "GestureControl1", new Vector3(-150.0f, 0.0f, 0.0f), new Vector3(150.0f, 0.0f, 0.0f));
		slush.m_gestureControl2 = Gesture(slush.gameObject, "GestureControl2", new Vector3(0.0f, 250.0f, 0.0f), new Vector3(0.0f, 50.0f, 0.0f));
		beachRoot.m_microGameSlush = slush;
		// The turn: a stroke from one side of the tourist to the other.
		MicroGameGestureWindow turn = GestureWindow(beachRoot.gameObject, "MicroGameSunTanTurn");
		turn.m_gestureControls = new GestureControl[] { Gesture(turn.gameObject, "GestureControl1", new Vector3(-100.0f, 0.0f, 0.0f), new Vector3(100.0f, 0.0f, 0.0f)) };
		beachRoot.m_microGameSunTanTurn = turn;
		Fill(beachRoot);

		GameModeDestinationBeach gameMode = Add<GameModeDestinationBeach>(DestinationInterface(particles).gameObject);
		gameMode.m_satisfactionControllerPrefab = DestinationSatisfactionPrefab(prefabs);
		Fill(gameMode);
	}
}
