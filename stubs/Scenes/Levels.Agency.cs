// Stand-in for the lost agency scene parts (stubs/Scenes) that the working day, the career tutorial and
// the shop share: the location's background and the stage: day manager, desks in a row, the customer,
// clerk and pedestrian paths, and the character manager with its clerk, customer and pedestrian prefabs.
// Customers stand in front of (below) a desk, the clerk behind it; each desk takes clicks on the MouseOver
// layer and drops on its DropArea child (MouseDragRelease layer).
using System;
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private const float DESK_SPACING = 190.0f;
	private const float CUSTOMER_SPOT_Y = -130.0f;
	private const float CLERK_SPOT_Y = 130.0f;

	private static GameObject LocationBackground()
	{
		return Root("LocationBackgroundRoot");
	}

	/// <summary>
	/// The StageRoot of an agency day. Built after ScreenRoots (the character manager fills the object
	/// pools while it wakes); desks come before the station manager, which sorts them by the type they
	/// set while waking.
	/// </summary>
	private static GameObject AgencyStage()
	{
		GameObject root = Root("StageRoot");
		Add<StageRoot>(root).m_musicTracks = new AudioClip[] { new AudioClip() };
		GameObject prefabs = Child(root, "Prefabs");

		Child<DayManager>(root, "DayManager").m_minutes = 1.0f;
		Child<ServicesManager>(root, "ServicesManager");

		AgencyPath(root, "CustomerPath", -500.0f, -250.0f, true);
		AgencyPath(root, "PlayerPath", 250.0f, 250.0f, false);
		AgencyPath(root, "PedestrianPath", -560.0f, -560.0f, false);

		GameObject desks = Child(root, "Stations");
		// The clerk's queue number over a desk: animations number1..number9, one per queued task.
		PackedSprite checkboxSprite = Add<PackedSprite>(Prefab(prefabs, "Checkbox"));
		checkboxSprite.animations = new UVAnimation[9];
		for (int i = 0; i < 9; ++i)
		{
			checkboxSprite.animations[i] = Frames("number" + (i + 1), 1);
		}
		GameObject checkbox = checkboxSprite.gameObject;
		Desk<WaitingStation>(desks, "WaitingStation_Version1", 0, checkbox, 3);
		Desk<PlanningStation>(desks, "BrochureStation_Version1", 1, checkbox, 1, ServicesManager.ServiceType.Brochure);
		Desk<DestinationStation>(desks, "DestinationStation_Version1", 2, checkbox, 1, ServicesManager.ServiceType.Flight, ServicesManager.ServiceType.FlightMeal);
		Desk<DestinationStation>(desks, "DestinationStation_Version2", 3, checkbox, 1, ServicesManager.ServiceType.Flight, ServicesManager.ServiceType.FlightMeal);
		Desk<PlanningStation>(desks, "PlanningStation_Version1", 4, checkbox, 1, ServicesManager.ServiceType.Date, ServicesManager.ServiceType.Passport);
		Desk<HotelStation>(desks, "HotelStation_Version1", 5, checkbox, 1, ServicesManager.ServiceType.Hotel, ServicesManager.ServiceType.Activities);
		Desk<TicketsStation>(desks, "TicketStation_Version1", 6, checkbox, 1, ServicesManager.ServiceType.Tickets);
		Desk<CashStation>(desks, "CashStation_Version1", 7, checkbox, 2, ServicesManager.ServiceType.Pay);
		// The furniture bought in the shop (Levels.Shop.cs): the station manager puts up the owned versions.
		ShopFurniture(root);
		Child<StationManager>(root, "StationManager");

		CharacterManager characterManager = Child<CharacterManager>(root, "CharacterManager");
		characterManager.m_minCustomerSpawnTime = 25.0f;
		characterManager.m_maxCustomerSpawnTime = 30.0f;
		characterManager.m_playerSpawnInfo = SpawnInfo(CharacterPrefab<Player>(prefabs, "Player"));
		characterManager.m_customerSpawnInfo = new CharacterManager.CharacterSpawnInfo[] { SpawnInfo(CustomerPrefab(prefabs)) };
		characterManager.m_pedestrianSpawnInfo = new CharacterManager.CharacterSpawnInfo[] { SpawnInfo(CharacterPrefab<Pedestrian>(prefabs, "Pedestrian")) };
		return root;
	}

	/// <summary>
	/// An asset outside the scene, kept under a node of the level (its Prefabs) so it goes with the level.
	/// </summary>
	private static GameObject Prefab(GameObject prefabs, string name)
	{
		return Engine.MakePrefab(Child(prefabs, name));
	}

	/// <summary>
	/// A street (or walkway) at streetY whose two ends are spawn points and whose middle is where the
	/// clerk starts the day; a path withDoor also has a door from its middle to a walkway at insideY.
	/// </summary>
	private static void AgencyPath(GameObject stage, string tag, float streetY, float insideY, bool withDoor)
	{
		GameObject go = Child(stage, tag);
		go.tag = tag;
		Add<Path>(go);
		PathNode middle = Node(go, "Middle", 0.0f, streetY, false);
		middle.m_gameStart = true;
		Segment(go, Segment(go, Node(go, "Left", -800.0f, streetY, true), middle), Node(go, "Right", 800.0f, streetY, true));
		if (withDoor)
		{
			PathNode door = Segment(go, middle, Node(go, "Door", 0.0f, insideY, false));
			Segment(go, Segment(go, Node(go, "InsideLeft", -800.0f, insideY, false), door), Node(go, "InsideRight", 800.0f, insideY, false));
		}
	}

	private static PathNode Node(GameObject path, string name, float x, float y, bool spawn)
	{
		PathNode node = Child<PathNode>(path, name);
		node.transform.localPosition = new Vector3(x, y, 0.0f);
		node.m_spawnStart = node.m_spawnEnd = spawn;
		return node;
	}

	// Returns the far node, so a chain of segments reads left to right.
	private static PathNode Segment(GameObject path, PathNode from, PathNode to)
	{
		PathSegment segment = Child<PathSegment>(path, from.name + "-" + to.name);
		segment.m_node0 = from;
		segment.m_node1 = to;
		return to;
	}

	private static T Desk<T>(GameObject parent, string name, int index, GameObject checkbox, int customerSpots, params ServicesManager.ServiceType[] services) where T : Station
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3((index - 3.5f) * DESK_SPACING, 0.0f, 0.0f);
		go.layer = (int)Global.Layer.MouseOver;
		Add<BoxCollider>(go).size = new Vector3(150.0f, 120.0f, 10.0f);
		GameObject dropArea = Child(go, "DropArea");
		dropArea.layer = (int)Global.Layer.MouseDragRelease;
		BoxCollider drop = Add<BoxCollider>(dropArea);
		drop.center = new Vector3(0.0f, -50.0f, 0.0f);
		drop.size = new Vector3(150.0f, 300.0f, 10.0f);

		T station = Add<T>(go);
		station.m_checkboxPrefab = checkbox;
		station.m_playerLocations = new Station.Location[] { new Station.Location() };
		station.m_playerLocations[0].m_position = new Vector3(0.0f, CLERK_SPOT_Y, 0.0f);
		station.m_customerLocations = new Station.Location[customerSpots];
		for (int i = 0; i < customerSpots; ++i)
		{
			station.m_customerLocations[i] = new Station.Location();
			station.m_customerLocations[i].m_position = new Vector3((i - (customerSpots - 1) * 0.5f) * 60.0f, CUSTOMER_SPOT_Y, 0.0f);
		}
		station.m_services = Array.ConvertAll(services, serviceType => new Station.Service { m_serviceType = serviceType, m_duration = 2.0f });
		Fill(station);
		return station;
	}

	private static CharacterManager.CharacterSpawnInfo SpawnInfo(Character character)
	{
		CharacterManager.CharacterSpawnInfo info = new CharacterManager.CharacterSpawnInfo();
		info.m_character = character;
		info.m_probability = 100.0f;
		return info;
	}

	/// <summary>
	/// A character prefab showing one blank sprite for each of its four facings.
	/// </summary>
	private static T CharacterPrefab<T>(GameObject prefabs, string name) where T : Character
	{
		return Facings(prefabs, Add<T>(Prefab(prefabs, name)));
	}

	private static T Facings<T>(GameObject prefabs, T character) where T : Character
	{
		GameObject facing = Prefab(prefabs, character.name + "Facing");
		Add<PackedSprite>(facing);
		character.m_backPrefab = character.m_frontPrefab = character.m_leftPrefab = character.m_rightPrefab = facing;
		Fill(character);
		return character;
	}

	/// <summary>
	/// The customer: clicked and dragged by its box on the MouseOver layer, with its patience hearts,
	/// speech balloon and micro-game portraits (a face on the GUI layer with a frame per emotion, a photo
	/// with a frame per blur step). On the first day at an agency (stage 0) it keeps to the chain the
	/// career tutorial teaches, brochure, flight and tickets before it pays; from the second day each
	/// service is an even chance, so the micro-games' services come up too, in chains the wallet affords.
	/// </summary>
	private static Customer CustomerPrefab(GameObject prefabs)
	{
		GameObject go = Prefab(prefabs, "Customer");
		go.layer = (int)Global.Layer.MouseOver;
		BoxCollider box = Add<BoxCollider>(go);
		box.center = new Vector3(0.0f, 50.0f, 0.0f);
		box.size = new Vector3(50.0f, 100.0f, 10.0f);
		Customer customer = Add<Customer>(go);
		customer.m_mouseOverCollider = customer.m_mouseDragReleaseCollider = box;
		Customer.ServiceProbabilities wants = customer.m_serviceProbabilities;
		bool firstDay = ProfileManager.Instance.CurrentPlayerProfile.GetLocationStageNumber(Game.CurrentLocation) == 0;
		wants.m_flightMeal = wants.m_date = wants.m_passport = wants.m_hotel = wants.m_activities = firstDay ? 0.0f : 50.0f;
		if (!firstDay)
		{
			wants.m_brochure = wants.m_flight = wants.m_tickets = 50.0f;
		}

		EffectGroup heartEffect = Add<EffectGroup>(Prefab(prefabs, "HeartEffect"));
		GameObject patience = Prefab(prefabs, "PatienceController");
		// The hearts: frame 5 - hearts left, 6 more per frozen heart.
		Add<PackedSprite>(patience).animations = new UVAnimation[] { Frames("hearts", (PatienceController.MAX_HEARTS + 1) * (PatienceController.MAX_HEARTS + 1)) };
		PatienceController patienceController = Add<PatienceController>(patience);
		patienceController.m_heartLoseEffectGroup = patienceController.m_heartGainEffectGroup = heartEffect;
		customer.m_patienceControllerPrefab = patience;
		// The balloon shows the service wanted by the animation it plays, named after its BalloonType.
		BalloonController balloon = Fill(Add<BalloonController>(Prefab(prefabs, "BalloonController")));
		balloon.m_balloonSprite.animations = new UVAnimation[(int)BalloonController.BalloonType.Num];
		for (int i = 0; i < balloon.m_balloonSprite.animations.Length; ++i)
		{
			balloon.m_balloonSprite.animations[i] = Frames(((BalloonController.BalloonType)i).ToString().ToLowerInvariant(), 1);
		}
		customer.m_balloonControllerPrefab = balloon.gameObject;
		MicroGamePortrait portrait = Fill(Add<MicroGamePortrait>(Prefab(prefabs, "MicroGamePortrait")));
		portrait.m_expressionSprite.animations = new UVAnimation[] { Frames("expression", (int)Customer.EmotionType.Num) };
		portrait.gameObject.layer = (int)Global.Layer.Interface2D;
		customer.m_microGamePortraitPrefab = portrait.gameObject;
		MicroGamePhotographPortrait photo = Fill(Add<MicroGamePhotographPortrait>(Prefab(prefabs, "MicroGamePhotographPortrait")));
		photo.m_portrait1.animations = new UVAnimation[] { Frames("blur", 5) };
		customer.m_microGamePhotographPortraitPrefab = photo.gameObject;
		return Facings(prefabs, customer);
	}
}
