// Stand-in for the lost InGame scene (stubs/Scenes): a working day at the agency. InGameRoot carries the
// screen and the career mode, the top bar with the pause menu and its prompts, the start and end
// notifiers, the day and flight tallies, the failed window and the micro-games.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void InGame()
	{
		ScreenRoots();
		LocationBackground();
		AgencyStage();
		GameObject root = InGameInterface().gameObject;
		Add<InGameScreen>(root);
		Add<GameModeCareer>(root);
	}

	/// <summary>
	/// The InGameRoot the day's screens share (the career tutorial adds its own root beside it).
	/// </summary>
	private static InGameRoot InGameInterface()
	{
		GameObject root = Root("InGameRoot");
		InGameRoot inGameRoot = Add<InGameRoot>(root);
		GameObject prefabs = Child(root, "Prefabs");
		GameObject particles = Prefab(prefabs, "ParticleSystem");
		GameObject floatingText = Prefab(prefabs, "FloatingMoneyText");
		Add<BMTextMesh>(floatingText);
		Add<TextEffect>(floatingText);
		inGameRoot.m_floatingMoneyTextPrefab = floatingText;

		InGameMainMenu menu = InGameMenu(root);
		ProgressBarAdvanced excitementBar = ProgressBar(root, "ExcitementProgressBar");
		InGameTopInterfaceBar topBar = TopBar<InGameTopInterfaceBar>(root, excitementBar);
		topBar.m_excitementProgressBar = excitementBar;
		topBar.m_inGameMainMenu = menu;
		topBar.m_addExcitementTrailPrefab = topBar.m_progressBarGlintPrefab = topBar.m_loseLifeTrailPrefab = particles;
		topBar.m_lifeSprites = Children<PackedSprite>(topBar.gameObject, "LifeSprite", 3);
		topBar.m_clockSprite = Child<PackedSprite>(topBar.gameObject, "ClockSprite");
		topBar.m_clockSprite.animations = new UVAnimation[] { Frames("clock", 12) };
		topBar.m_excitementProgressBarBadge = Child<PackedSprite>(topBar.gameObject, "ExcitementProgressBarBadge");
		Add<RenderQueue>(topBar.m_excitementProgressBarBadge.gameObject).m_renderType = RenderQueue.RenderType.InterfaceTopBar;
		inGameRoot.m_inGameTopInterfaceBar = topBar;

		InGameTallyScreen tally = Child<InGameTallyScreen>(root, "InGameTallyScreen");
		tally.m_excitementProgressBar = ProgressBar(tally.gameObject, "ExcitementProgressBar");
		tally.m_cashOutEffectPrefab = tally.m_barFillParticleSystemPrefab = tally.m_progressBarGlintPrefab = particles;
		inGameRoot.m_inGameTallyScreen = tally;

		InGameFlightDestinationTallyScreen flightTally = Child<InGameFlightDestinationTallyScreen>(root, "InGameFlightDestinationTallyScreen");
		FlightSeatingPlan seatingPlan = Add<FlightSeatingPlan>(Prefab(prefabs, "SeatingPlan"));
		// Frame 0 an empty seat, 1 a full one; the postcard has a frame per flight destination.
		seatingPlan.m_seatSprites = Children<PackedSprite>(seatingPlan.gameObject, "Seat", 12);
		foreach (PackedSprite seat in seatingPlan.m_seatSprites)
		{
			seat.animations = new UVAnimation[] { Frames("seat", 2) };
		}
		seatingPlan.m_postCardSprite = Child<PackedSprite>(seatingPlan.gameObject, "PostCardSprite");
		seatingPlan.m_postCardSprite.animations = new UVAnimation[] { Frames("postcard", (int)Global.FlightDestinationType.Num) };
		flightTally.m_seatingPlanPrefab = Fill(seatingPlan).gameObject;
		inGameRoot.m_inGameFlightDestinationTallyScreen = flightTally;

		MicroGames(inGameRoot, particles);
		Fill(inGameRoot);
		return inGameRoot;
	}

	/// <summary>
	/// The six micro-games the desks open, played with their buttons; the passport's curtain and camera
	/// focus are dragged, on the GUI layer (seen through the GUI camera): the curtain's button along its
	/// path to the customer's portrait, behind which the curtain then slides, and the focus arrow (the
	/// focus button rides on it) onto the sweet spot beside it.
	/// </summary>
	private static void MicroGames(InGameRoot inGameRoot, GameObject particles)
	{
		GameObject root = inGameRoot.gameObject;
		MicroGameFlight flight = MicroGame<MicroGameFlight>(root, particles, 2);
		flight.m_pushPinSprite = Child<PackedSprite>(flight.gameObject, "PushPinSprite");
		flight.m_pushPinSpangleEffect = particles;
		inGameRoot.m_microGameFlight = flight;

		MicroGameFlightMeal flightMeal = MicroGame<MicroGameFlightMeal>(root, particles, 0);
		flightMeal.m_foodSprites = Children<PackedSprite>(flightMeal.gameObject, "FoodSprite", 3);
		inGameRoot.m_microGameFlightMeal = flightMeal;

		// A calendar page per month; five dates to pick from.
		MicroGameDate date = MicroGame<MicroGameDate>(root, particles, 1);
		date.m_calendarSprite = Child<PackedSprite>(date.gameObject, "CalendarSprite");
		date.m_calendarSprite.animations = new UVAnimation[] { Frames("month", 12) };
		date.m_dateMarkers = Children<PackedSprite>(date.m_calendarSprite.gameObject, "DateMarker", 5);
		inGameRoot.m_microGameDate = date;

		MicroGameActivities activities = MicroGame<MicroGameActivities>(root, particles, 1);
		activities.m_activitySprites = Children<PackedSprite>(activities.gameObject, "ActivitySprite", 3);
		inGameRoot.m_microGameActivities = activities;

		// Five hotels, 100 apart from the top down, and below them the blank item the game opens on.
		MicroGameHotel hotel = MicroGame<MicroGameHotel>(root, particles, 1);
		SpinControl spin = Child<SpinControl>(hotel.gameObject, "SpinControl1");
		Add<UIButton>(spin.gameObject);
		spin.m_scrollContainer = Child(spin.gameObject, "ScrollContainer");
		spin.m_items = new SpinControl.SpinControlItem[6];
		for (int i = 0; i < spin.m_items.Length; ++i)
		{
			spin.m_items[i] = new SpinControl.SpinControlItem();
			spin.m_items[i].m_gameObject = Child<PackedSprite>(spin.m_scrollContainer, "Hotel" + (i + 1)).gameObject;
			spin.m_items[i].m_gameObject.transform.localPosition = new Vector3(0.0f, -100.0f * i, 0.0f);
		}
		hotel.m_spinControl1 = spin;
		inGameRoot.m_microGameHotel = hotel;

		MicroGamePassport passport = MicroGame<MicroGamePassport>(root, particles, 0);
		passport.m_cameraFlashEffectPrefab = particles;
		passport.m_portraitPosition = new Vector3(300.0f, 250.0f, 0.0f);
		passport.m_curtain = Child<PackedSprite>(passport.gameObject, "Curtain");
		passport.m_curtain.transform.localPosition = passport.m_portraitPosition;
		// The gesture's path (its own renderer fades in) runs from the button's start to the right.
		GestureControl gesture = Child<GestureControl>(passport.gameObject, "CurtainGesture");
		Add<MeshRenderer>(gesture.gameObject);
		gesture.transform.localPosition = new Vector3(0.0f, 250.0f, 0.0f);
		GestureControl.Segment line = new GestureControl.Segment();
		line.m_p0 = new Vector3(-200.0f, 0.0f, 0.0f);
		line.m_p3 = new Vector3(100.0f, 0.0f, 0.0f);
		gesture.m_segments = new GestureControl.Segment[] { line };
		gesture.m_button = Child<UIButton>(gesture.gameObject, "Button");
		gesture.m_button.gameObject.layer = (int)Global.Layer.Interface2D;
		passport.m_curtainGesture = gesture;
		passport.m_camera = Child<PackedSprite>(passport.gameObject, "Camera");
		passport.m_camera.transform.localPosition = new Vector3(-350.0f, 0.0f, 0.0f);
		passport.m_cameraFocusArrow = Child<PackedSprite>(passport.m_camera.gameObject, "CameraFocusArrow");
		passport.m_cameraFocusArrow.transform.localPosition = new Vector3(120.0f, 0.0f, 0.0f);
		passport.m_cameraFocusButton = Child<UIButton>(passport.m_cameraFocusArrow.gameObject, "CameraFocusButton");
		passport.m_cameraFocusButton.gameObject.layer = (int)Global.Layer.Interface2D;
		passport.m_cameraFocusSweetSpot = Child<PackedSprite>(passport.m_camera.gameObject, "CameraFocusSweetSpot");
		passport.m_cameraFocusSweetSpot.transform.localPosition = passport.m_cameraFocusArrow.transform.localPosition;
		passport.m_cameraFocusSweetSpot.gameObject.layer = (int)Global.Layer.Interface2D;
		inGameRoot.m_microGamePassport = passport;
	}

	/// <summary>
	/// A micro-game window with its result effects and its tutorial's info panels.
	/// </summary>
	private static T MicroGame<T>(GameObject root, GameObject particles, int tutorialPanels) where T : MicroGame
	{
		T game = TutorialPanels(Child<T>(root, typeof(T).Name), tutorialPanels);
		game.m_likeEffectPrefab = game.m_dislikeEffectPrefab = particles;
		return game;
	}

	/// <summary>
	/// A micro-game's tutorial root with its info panels, named after the game (text
	/// STR_TUTORIAL_MICROGAMEDATE_01, ...).
	/// </summary>
	private static T TutorialPanels<T>(T game, int tutorialPanels) where T : BaseMicroGame
	{
		game.m_tutorialRoot = Child(game.gameObject, "TutorialRoot").transform;
		game.m_tutorialInfoPanels = Children<InGameTutorialInfoWindow>(game.m_tutorialRoot.gameObject, "TutorialInfoPanel", tutorialPanels);
		for (int i = 0; i < tutorialPanels; ++i)
		{
			// A panel wakes when the game first shows it: it must not hide itself then.
			game.m_tutorialInfoPanels[i].m_startWindowActive = true;
			Child<BMTextMesh>(game.m_tutorialInfoPanels[i].gameObject, "Label").m_text = "STR_TUTORIAL_" + game.name.ToUpperInvariant() + "_0" + (i + 1);
		}
		return game;
	}

	/// <summary>
	/// The pause menu of a day (at the agency or a destination) with its prompts and options windows.
	/// </summary>
	private static InGameMainMenu InGameMenu(GameObject root)
	{
		InGameMainMenu menu = Child<InGameMainMenu>(root, "InGameMainMenu");
		menu.m_optionsDialogPC = MenuDialogs(root, menu, out menu.m_mainMenuYesNoPrompt, out menu.m_worldMapYesNoPrompt);
		menu.m_optionsDialogIOS = Child<InGameOptionsDialogIOS>(root, "OptionsDialogIOS");
		return menu;
	}

	/// <summary>
	/// A pause menu's two prompts (to the main menu and to the world map; no goes back to the menu)
	/// and its options window, which goes back to the menu too.
	/// </summary>
	private static InGameOptionsDialogPC MenuDialogs(GameObject root, Window menu, out Window mainMenuPrompt, out Window worldMapPrompt)
	{
		mainMenuPrompt = Prompt(root, "MainMenuYesNoPrompt", ScreenManager.ScreenType.Frontend, menu);
		worldMapPrompt = Prompt(root, "WorldMapYesNoPrompt", ScreenManager.ScreenType.WorldMap, menu);
		InGameOptionsDialogPC options = Child<InGameOptionsDialogPC>(root, "OptionsDialogPC");
		options.m_mainMenuWindow = menu;
		return options;
	}

	/// <summary>
	/// A top bar, named after its type and shown from the start, over its progress bar: the caller
	/// makes the bar first, so the bar is awake when the top bar sets its value while waking.
	/// </summary>
	private static T TopBar<T>(GameObject root, ProgressBarAdvanced bar) where T : Window
	{
		T topBar = Child<T>(root, typeof(T).Name);
		bar.transform.parent = topBar.transform;
		topBar.m_startWindowActive = true;
		return topBar;
	}

	private static YesNoDialog Prompt(GameObject parent, string name, ScreenManager.ScreenType yesScreen, Window noWindow)
	{
		YesNoDialog prompt = Child<YesNoDialog>(parent, name);
		prompt.m_yesNextScreenType = yesScreen;
		prompt.m_noNextScreenType = ScreenManager.ScreenType.None;
		prompt.m_noNextWindow = noWindow;
		return prompt;
	}

	/// <summary>
	/// A bar with one fill layer 200 units long and its scrolling layer, each with its mesh before
	/// anything sets the bar's value.
	/// </summary>
	private static ProgressBarAdvanced ProgressBar(GameObject parent, string name)
	{
		ProgressBarAdvanced bar = Child<ProgressBarAdvanced>(parent, name);
		ProgressBarAdvanced.FillBarInfo fill = new ProgressBarAdvanced.FillBarInfo();
		fill.m_layer = Fill(Child<ProgressBarLayer>(bar.gameObject, "FillLayer"));
		bar.m_scrollingFillLayer = Fill(Child<ProgressBarLayer>(bar.gameObject, "ScrollingFillLayer"));
		bar.m_fillBarInfos = new ProgressBarAdvanced.FillBarInfo[] { fill };
		bar.m_maxFillBarWidth = 200.0f;
		return bar;
	}
}
