// Stand-in for the lost destination scenes' shared parts (stubs/Scenes): the DestinationRoot with the
// top bar and its pause menu, the tally, failed and tutorial windows and the notifiers; the stage with
// its day, paths and characters; and the gestures of the micro-games. Each destination level
// (Levels.Destination<Type>.cs) builds its stations and micro-games between these.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	/// <summary>
	/// What every destination level starts with: ScreenRoots (first: the character manager fills the
	/// object pools while it wakes), the background, and the StageRoot with its prefabs node (the
	/// particles and the clerk's checkbox among them), day, services, the tourists' and the clerk's
	/// paths, and the stations node for the level's own.
	/// </summary>
	private static GameObject DestinationStage(out GameObject prefabs, out GameObject stations, out GameObject particles, out GameObject checkbox)
	{
		ScreenRoots();
		Root("DestinationBackgroundRoot");
		GameObject root = Root("StageRoot");
		Add<StageRoot>(root).m_musicTracks = new AudioClip[] { new AudioClip() };
		prefabs = Child(root, "Prefabs");

		Child<DayManager>(root, "DayManager").m_minutes = 1.0f;
		Child<ServicesManager>(root, "ServicesManager");

		// Tourists come and go along the walkway at the bottom, the clerk along the top; each path has a
		// branch across the middle, so every spot lies within reach of a path (a route starts and ends at
		// the path segment nearest its ends, less than about 300 away).
		AgencyPath(root, "CustomerPath", -450.0f, -50.0f, true);
		AgencyPath(root, "PlayerPath", 450.0f, 100.0f, true);
		stations = Child(root, "Stations");
		particles = Prefab(prefabs, "ParticleSystem");
		checkbox = DestinationCheckbox(prefabs);
		return root;
	}

	/// <summary>
	/// The station manager (after the level's stations, which it sorts by the type they set while
	/// waking) and the character manager with the clerk and the tourists, and no passers-by.
	/// </summary>
	private static void DestinationCharacters(GameObject stage, GameObject prefabs, Customer tourist)
	{
		Child<StationManager>(stage, "StationManager");
		CharacterManager characterManager = Child<CharacterManager>(stage, "CharacterManager");
		characterManager.m_playerSpawnInfo = SpawnInfo(CharacterPrefab<Player>(prefabs, "Player"));
		characterManager.m_customerSpawnInfo = new CharacterManager.CharacterSpawnInfo[] { SpawnInfo(tourist) };
		characterManager.m_pedestrianSpawnInfo = new CharacterManager.CharacterSpawnInfo[0];
	}

	/// <summary>
	/// The clerk's queue number over a station: animations number1..number9, one per queued task.
	/// </summary>
	private static GameObject DestinationCheckbox(GameObject prefabs)
	{
		PackedSprite checkbox = Add<PackedSprite>(Prefab(prefabs, "Checkbox"));
		checkbox.animations = new UVAnimation[9];
		for (int i = 0; i < 9; ++i)
		{
			checkbox.animations[i] = Frames("number" + (i + 1), 1);
		}
		return checkbox.gameObject;
	}

	/// <summary>
	/// A station (Levels.Agency's desk) placed at x, y.
	/// </summary>
	private static T DestinationStation<T>(GameObject stations, string name, float x, float y, GameObject checkbox, int customerSpots, params ServicesManager.ServiceType[] services) where T : Station
	{
		T station = Desk<T>(stations, name, 0, checkbox, customerSpots, services);
		station.transform.localPosition = new Vector3(x, y, 0.0f);
		return station;
	}

	/// <summary>
	/// An item the clerk picks up and carries (a drink, a sea shell): a sprite clicked on the MouseOver
	/// layer, with a spot beside it for the clerk.
	/// </summary>
	private static T CarriedItemPrefab<T>(GameObject prefabs, string name, GameObject checkbox, params UVAnimation[] animations) where T : Station
	{
		GameObject go = Prefab(prefabs, name);
		go.layer = (int)Global.Layer.MouseOver;
		Add<BoxCollider>(go).size = new Vector3(60.0f, 60.0f, 10.0f);
		Add<PackedSprite>(go).animations = animations;
		T item = Add<T>(go);
		item.m_checkboxPrefab = checkbox;
		item.m_playerLocations = new Station.Location[] { new Station.Location() };
		item.m_playerLocations[0].m_position = new Vector3(60.0f, 0.0f, 0.0f);
		item.m_customerLocations = new Station.Location[0];
		return Fill(item);
	}

	/// <summary>
	/// The meter over a tourist (or a table): a heart sprite with its fill's foreground and background.
	/// </summary>
	private static GameObject DestinationSatisfactionPrefab(GameObject prefabs)
	{
		GameObject satisfaction = Prefab(prefabs, "SatisfactionController");
		Add<PackedSprite>(satisfaction);
		SatisfactionController satisfactionController = Add<SatisfactionController>(satisfaction);
		satisfactionController.m_foregroundObject = Child<PackedSprite>(satisfaction, "Foreground").transform;
		satisfactionController.m_backgroundObject = Child<PackedSprite>(satisfaction, "Background").transform;
		return Fill(satisfactionController).gameObject;
	}

	/// <summary>
	/// The DestinationRoot every destination shares, with the screen; the level adds its game mode.
	/// The top bar opens the pause menu; the tutorial windows tell their texts; the notifiers and the
	/// failed screen are the plain windows Fill gives.
	/// </summary>
	private static DestinationRoot DestinationInterface(GameObject particles)
	{
		GameObject root = Root("DestinationRoot");
		DestinationRoot destinationRoot = Add<DestinationRoot>(root);
		destinationRoot.m_musicTracks = new AudioClip[] { new AudioClip() };

		InGameMainMenu menu = InGameMenu(root);
		ProgressBarAdvanced satisfactionBar = ProgressBar(root, "SatisfactionProgressBar");
		DestinationTopInterfaceBar topBar = TopBar<DestinationTopInterfaceBar>(root, satisfactionBar);
		topBar.m_satisfactionProgressBar = satisfactionBar;
		topBar.m_inGameMainMenu = menu;
		topBar.m_addSatisfactionTrailPrefab = topBar.m_progressBarGlintPrefab = topBar.m_loseLifeTrailPrefab = particles;
		topBar.m_lifeSprites = Children<PackedSprite>(topBar.gameObject, "LifeSprite", 3);
		topBar.m_clockSprite = Child<PackedSprite>(topBar.gameObject, "ClockSprite");
		topBar.m_clockSprite.animations = new UVAnimation[] { Frames("clock", 12) };
		topBar.m_satisfactionProgressBarBadge = Child<PackedSprite>(topBar.gameObject, "SatisfactionProgressBarBadge");
		Add<RenderQueue>(topBar.m_satisfactionProgressBarBadge.gameObject).m_renderType = RenderQueue.RenderType.InterfaceTopBar;
		destinationRoot.m_destinationTopInterfaceBar = topBar;

		DestinationTallyScreen tally = Child<DestinationTallyScreen>(root, "DestinationTallyScreen");
		tally.m_satisfactionProgressBar = ProgressBar(tally.gameObject, "SatisfactionProgressBar");
		tally.m_barFillParticleSystemPrefab = tally.m_progressBarGlintPrefab = particles;
		destinationRoot.m_destinationTallyScreen = tally;

		destinationRoot.m_genericTutorialWindow = Dialog<InGameTutorialInfoWindow>(root, "GenericTutorialWindow", "STR_TUTORIAL_DESTINATIONGENERIC_01");
		destinationRoot.m_beachTutorialWindow = Dialog<InGameTutorialInfoWindow>(root, "BeachTutorialWindow", "STR_TUTORIAL_DESTINATIONBEACH_01");
		destinationRoot.m_foodTutorialWindow = Dialog<InGameTutorialInfoWindow>(root, "FoodTutorialWindow", "STR_TUTORIAL_DESTINATIONFOOD_01");
		destinationRoot.m_danceTutorialWindow = Dialog<InGameTutorialInfoWindow>(root, "DanceTutorialWindow", "STR_TUTORIAL_DESTINATIONDANCE_01");

		Fill(destinationRoot);
		Add<DestinationScreen>(root);
		return destinationRoot;
	}

	/// <summary>
	/// A gesture whose button the player drags along a line from one point to another of its window;
	/// its End child marks where the drag ends. Button and end are on the GUI layer, where the host's
	/// drag sees them through the GUI camera.
	/// </summary>
	private static GestureControl Gesture(GameObject window, string name, Vector3 from, Vector3 to)
	{
		GestureControl gesture = Child<GestureControl>(window, name);
		Add<MeshRenderer>(gesture.gameObject);
		GestureControl.Segment line = new GestureControl.Segment();
		line.m_p0 = from;
		line.m_p3 = to;
		gesture.m_segments = new GestureControl.Segment[] { line };
		gesture.m_button = Child<UIButton>(gesture.gameObject, "Button");
		GameObject end = Child(gesture.gameObject, "End");
		end.transform.localPosition = to;
		gesture.m_button.gameObject.layer = end.layer = (int)Global.Layer.Interface2D;
		return Fill(gesture);
	}

	/// <summary>
	/// A micro-game played with gestures alone (MicroGameGestureWindow), with its tutorial's panel; the
	/// level gives it its gestures.
	/// </summary>
	private static MicroGameGestureWindow GestureWindow(GameObject root, string name)
	{
		return TutorialPanels(Child<MicroGameGestureWindow>(root, name), 1);
	}
}
