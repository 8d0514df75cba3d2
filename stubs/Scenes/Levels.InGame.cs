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

		InGameMainMenu menu = Child<InGameMainMenu>(root, "InGameMainMenu");
		menu.m_mainMenuYesNoPrompt = Prompt(root, "MainMenuYesNoPrompt", ScreenManager.ScreenType.Frontend, menu);
		menu.m_worldMapYesNoPrompt = Prompt(root, "WorldMapYesNoPrompt", ScreenManager.ScreenType.WorldMap, menu);
		InGameOptionsDialogPC options = Child<InGameOptionsDialogPC>(root, "OptionsDialogPC");
		options.m_mainMenuWindow = menu;
		menu.m_optionsDialogPC = options;
		menu.m_optionsDialogIOS = Child<InGameOptionsDialogIOS>(root, "OptionsDialogIOS");

		// Made first, so the bar is awake when the top bar sets its value while waking.
		ProgressBarAdvanced excitementBar = ProgressBar(root, "ExcitementProgressBar");
		InGameTopInterfaceBar topBar = Child<InGameTopInterfaceBar>(root, "InGameTopInterfaceBar");
		excitementBar.transform.parent = topBar.transform;
		topBar.m_excitementProgressBar = excitementBar;
		topBar.m_startWindowActive = true;
		topBar.m_inGameMainMenu = menu;
		topBar.m_addExcitementTrailPrefab = topBar.m_progressBarGlintPrefab = topBar.m_loseLifeTrailPrefab = particles;
		topBar.m_lifeSprites = Children<PackedSprite>(topBar.gameObject, "LifeSprite", 3);
		topBar.m_clockSprite = Child<PackedSprite>(topBar.gameObject, "ClockSprite");
		topBar.m_clockSprite.animations = new UVAnimation[] { Frames("clock", 12) };
		topBar.m_excitementProgressBarBadge = Child<PackedSprite>(topBar.gameObject, "ExcitementProgressBarBadge");
		Add<MeshRenderer>(topBar.m_excitementProgressBarBadge.gameObject);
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

		MicroGameFlight flight = Child<MicroGameFlight>(root, "MicroGameFlight");
		flight.m_tutorialRoot = Child(flight.gameObject, "TutorialRoot").transform;
		flight.m_tutorialInfoPanels = Children<InGameTutorialInfoWindow>(flight.m_tutorialRoot.gameObject, "TutorialInfoPanel", 2);
		flight.m_pushPinSprite = Child<PackedSprite>(flight.gameObject, "PushPinSprite");
		Add<MeshRenderer>(flight.m_pushPinSprite.gameObject);
		flight.m_likeEffectPrefab = flight.m_dislikeEffectPrefab = flight.m_pushPinSpangleEffect = particles;
		inGameRoot.m_microGameFlight = flight;
		// The other micro-games only wake here: the meal and activity games read their first sprite.
		MicroGameFlightMeal flightMeal = Child<MicroGameFlightMeal>(root, "MicroGameFlightMeal");
		flightMeal.m_foodSprites = Children<PackedSprite>(flightMeal.gameObject, "FoodSprite", 3);
		inGameRoot.m_microGameFlightMeal = flightMeal;
		MicroGameActivities activities = Child<MicroGameActivities>(root, "MicroGameActivities");
		activities.m_activitySprites = Children<PackedSprite>(activities.gameObject, "ActivitySprite", 3);
		inGameRoot.m_microGameActivities = activities;

		Fill(inGameRoot);
		return inGameRoot;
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
	/// A bar with one fill layer 200 units long.
	/// </summary>
	private static ProgressBarAdvanced ProgressBar(GameObject parent, string name)
	{
		ProgressBarAdvanced bar = Child<ProgressBarAdvanced>(parent, name);
		ProgressBarAdvanced.FillBarInfo fill = new ProgressBarAdvanced.FillBarInfo();
		fill.m_layer = Fill(Child<ProgressBarLayer>(bar.gameObject, "FillLayer"));
		bar.m_fillBarInfos = new ProgressBarAdvanced.FillBarInfo[] { fill };
		bar.m_maxFillBarWidth = 200.0f;
		return bar;
	}

	/// <summary>
	/// An animation of blank frames, for sprites whose frame the code steps by hand.
	/// </summary>
	private static UVAnimation Frames(string name, int count)
	{
		UVAnimation animation = new UVAnimation();
		animation.name = name;
		animation.frames = new CSpriteFrame[count];
		for (int i = 0; i < count; ++i)
		{
			animation.frames[i] = new CSpriteFrame();
		}
		return animation;
	}
}
