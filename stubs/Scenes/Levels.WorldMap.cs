// Stand-in for the lost WorldMap scene (stubs/Scenes): the location's log book (bars, stars, money,
// departures and the play / shopping / travel buttons), the back button, the trophy shelf, the rank-up
// dialog with the rank-up sequences of every location, and the eight tutorial stage groups.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void WorldMap()
	{
		GameObject root = Root("WorldMapRoot");
		WorldMapRoot worldMapRoot = Add<WorldMapRoot>(root);
		worldMapRoot.m_musicTracks = new AudioClip[] { new AudioClip() };

		WorldMapInterfaceScreen interfaceScreen = Child<WorldMapInterfaceScreen>(root, "WorldMapInterfaceScreen");
		worldMapRoot.m_worldMapInterfaceScreen = interfaceScreen;

		// Each action shares a group with the bar it raises (the code shows and hides them together);
		// the group's "ActiveArrow" points at the highlighted button.
		WorldMapLogBook logBook = Child<WorldMapLogBook>(root, "WorldMapLogBook");
		interfaceScreen.m_worldMapLogBook = logBook;
		GameObject play = Child(logBook.gameObject, "Play");
		logBook.m_excitementProgressBar = LogBookBar(play, "ExcitementProgressBar");
		logBook.m_playButton = Child<UIButton>(play, "PlayButton");
		logBook.m_playButtonActive = LogBookButton(play, "PlayButtonActive");
		logBook.m_playArrow = Child<PackedSprite>(play, "ActiveArrow");
		GameObject shopping = Child(logBook.gameObject, "Shopping");
		logBook.m_appealProgressBar = LogBookBar(shopping, "AppealProgressBar");
		logBook.m_shoppingButton = Child<UIButton>(shopping, "ShoppingButton");
		logBook.m_shoppingButtonActive = LogBookButton(shopping, "ShoppingButtonActive");
		logBook.m_shoppingArrow = Child<PackedSprite>(shopping, "ActiveArrow");
		GameObject travel = Child(logBook.gameObject, "Travel");
		logBook.m_satisfactionProgressBar = LogBookBar(travel, "SatisfactionProgressBar");
		logBook.m_travelButton = Child<UIButton>(travel, "TravelButton");
		logBook.m_travelButtonActive = LogBookButton(travel, "TravelButtonActive");
		logBook.m_travelArrow = Child<PackedSprite>(travel, "ActiveArrow");
		logBook.m_departuresReadyLabel = Child<BMTextMesh>(LayeredObject(logBook.gameObject, "DeparturesReady"), "DeparturesReadyLabel");
		// Star frames: 0 unlit, 1 lit, 2-4 the excitement, appeal and satisfaction badges of a rank up.
		logBook.m_serviceRankStar = new PackedSprite[(int)RankManager.ServiceRank.Num];
		for (int i = 0; i < logBook.m_serviceRankStar.Length; ++i)
		{
			logBook.m_serviceRankStar[i] = Add<PackedSprite>(LayeredObject(logBook.gameObject, "ServiceRankStar" + (i + 1)));
			logBook.m_serviceRankStar[i].animations = new UVAnimation[] { Frames("Star", 5) };
		}
		logBook.m_agencyImage = Child<PackedSprite>(logBook.gameObject, "AgencyImage");
		logBook.m_agencyImage.animations = new UVAnimation[] { Frames("Agency", (int)Global.LocationType.Num) };
		logBook.m_progressBarGlintPrefab = Prefab(root, "ProgressBarGlint");

		// The shelf hangs where the game camera (through which a player points) and the GUI camera
		// (through which the shelf picks) see the same place; an icon's box reaches forward past the
		// GUI camera. Frame 0 of an icon is the locked trophy, frame N+1 trophy N.
		float sameViewZ = (float)(Global.SCREEN_HEIGHT / 2 / System.Math.Tan(System.Math.PI / 6)) - 1000.0f;
		GameObject shelf = Child(root, "TrophyShelf");
		shelf.transform.localPosition = new Vector3(0.0f, 0.0f, sameViewZ + 900.0f);
		TrophyShelfDialog trophyShelf = Child<TrophyShelfDialog>(shelf, "TrophyShelfDialog");
		trophyShelf.m_numRows = 2;
		trophyShelf.m_numColumns = 4;
		trophyShelf.m_shelfWidth = 300.0f;
		trophyShelf.m_shelfHeight = 100.0f;
		trophyShelf.m_trophyOffset = new Vector3(0.0f, 100.0f, 0.0f);
		trophyShelf.m_icon = Child<PackedSprite>(trophyShelf.gameObject, "Icon");
		trophyShelf.m_icon.animations = new UVAnimation[] { Frames("Trophy", (int)TrophyManager.TrophyType.Num + 1) };
		trophyShelf.m_icon.gameObject.layer = (int)Global.Layer.MicroGameDragAndDrop;
		Add<BoxCollider>(trophyShelf.m_icon.gameObject).size = new Vector3(80.0f, 80.0f, 1000.0f);
		worldMapRoot.m_trophyShelfDialog = trophyShelf;

		worldMapRoot.m_stage01_ExplainBars = TutorialStage(root, 1, true);
		worldMapRoot.m_stage02_ExplainAgencyButton = TutorialStage(root, 2, false);
		worldMapRoot.m_stage03_MoneyEarned = TutorialStage(root, 3, true);
		worldMapRoot.m_stage04_ExplainShoppingButton = TutorialStage(root, 4, false);
		worldMapRoot.m_stage05_ExplainSatisfaction = TutorialStage(root, 5, true);
		worldMapRoot.m_stage06_BackToAgency = TutorialStage(root, 6, false);
		worldMapRoot.m_stage07_PlaneFull = TutorialStage(root, 7, true);
		worldMapRoot.m_stage08_GoTravel = TutorialStage(root, 8, false);

		// One dialog per new rank at every location; the rank that opens the next location says so.
		WorldMapRankUpDialog rankUpDialog = Fill(Child<WorldMapRankUpDialog>(root, "RankUpDialog"));
		GameModeWorldMap gameMode = Add<GameModeWorldMap>(root);
		gameMode.m_rankUpStarAddEffect = Prefab(root, "RankUpStarAddEffect");
		gameMode.m_rankUpLocations = new GameModeWorldMap.RankUpLocation[(int)Global.LocationType.Num];
		for (int location = 0; location < gameMode.m_rankUpLocations.Length; ++location)
		{
			GameModeWorldMap.RankUpSequence[] sequences = new GameModeWorldMap.RankUpSequence[(int)RankManager.ServiceRank.Rank5];
			for (int i = 0; i < sequences.Length; ++i)
			{
				RankManager.ServiceRank rank = RankManager.ServiceRank.Rank2 + i;
				GameModeWorldMap.RankUpAction action = new GameModeWorldMap.RankUpAction();
				action.m_actionType = GameModeWorldMap.RankUpActionType.ShowDialog;
				action.m_dialog = rankUpDialog;
				action.m_headerString = "STR_HEADER_RANK_UP";
				action.m_body1String = "STR_BODY_RANK_UP_0" + ((int)rank + 1);
				if (rank == RankManager.ServiceRank.Rank3 && location < (int)Global.LocationType.Location3)
				{
					action.m_body2String = "STR_BODY_RANK_UP_NEW_AGENCY";
				}
				sequences[i] = new GameModeWorldMap.RankUpSequence { m_newRank = rank, m_actions = new GameModeWorldMap.RankUpAction[] { action } };
			}
			gameMode.m_rankUpLocations[location] = new GameModeWorldMap.RankUpLocation { m_location = (Global.LocationType)location, m_rankUpSequences = sequences };
		}

		Fill(worldMapRoot);
		Fill(gameMode);
		Add<WorldMapScreen>(root);
		ScreenRoots();
	}

	/// <summary>
	/// An object drawn with a render queue of its own, which the tutorial lifts above the darkness.
	/// </summary>
	private static GameObject LayeredObject(GameObject parent, string name)
	{
		GameObject layered = Child(parent, name);
		Add<MeshRenderer>(layered);
		Add<RenderQueue>(layered);
		return layered;
	}

	/// <summary>
	/// A log book bar with the badge that glints when it is full.
	/// </summary>
	private static ProgressBarAdvanced LogBookBar(GameObject parent, string name)
	{
		ProgressBarAdvanced bar = ProgressBar(parent, name);
		LayeredObject(bar.gameObject, "Badge");
		return bar;
	}

	/// <summary>
	/// A highlighted action button, which the tutorial raises above the darkness with its label.
	/// </summary>
	private static UIButton LogBookButton(GameObject parent, string name)
	{
		UIButton button = Add<UIButton>(LayeredObject(parent, name));
		Child<BMTextMesh>(button.gameObject, "Label");
		return button;
	}

	/// <summary>
	/// A tutorial stage: its info window with the stage's text; a stage the player reads on from has
	/// the window's continue button as its first button.
	/// </summary>
	private static InGameTutorialGroup TutorialStage(GameObject parent, int stage, bool withContinue)
	{
		InGameTutorialGroup group = Child<InGameTutorialGroup>(parent, "TutorialStage" + stage);
		InGameTutorialInfoWindow window = Child<InGameTutorialInfoWindow>(group.gameObject, "InfoWindow");
		Child<BMTextMesh>(window.gameObject, "Label").m_text = "STR_TUTORIAL_WORLDMAP_0" + stage;
		group.m_infoWindows = new InGameTutorialInfoWindow[] { window };
		if (withContinue)
		{
			window.m_continueButton = Child<UIButton>(window.gameObject, "ContinueButton");
			group.m_buttons = new UIButton[] { window.m_continueButton };
		}
		return group;
	}
}
