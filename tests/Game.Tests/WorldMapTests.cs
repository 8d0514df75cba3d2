/*
 * Tests the world map's log book, rank-up flow, tutorial stages, leave buttons and trophy shelf.
 * WorldMap boots and makes a profile with the world map tutorials all seen or all unseen, then
 * sets the current location. Each test fills in the profile and that location's LocationData
 * before the world map loads and runs for 1.5 seconds. Checks read active flags, PackedSprite
 * frames, progress bar widths and the text listed by Show, plus profile and trophy state after the
 * map has run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Runs;

public class WorldMapTests
{
	private const string LogBook = "WorldMapRoot/WorldMapLogBook/";

	/// <summary>
	/// Boots, makes a profile (with the world map's tutorials seen unless asked), sets it up and
	/// opens the world map at the location.
	/// </summary>
	private static GameRun WorldMap(Global.LocationType location, Action<ProfileManager.PlayerProfile, ProfileManager.PlayerProfile.LocationData> setup, bool tutorialsSeen = true)
	{
		GameRun run = NewProfile(profile =>
		{
			// Steps through the tutorial enum, incrementing it, from WorldMapExplainBars to
			// WorldMapPlaneFull inclusive.
			for (Global.TutorialType tutorial = Global.TutorialType.WorldMapExplainBars; tutorial <= Global.TutorialType.WorldMapPlaneFull; ++tutorial)
			{
				profile.SetHasSeenTutorial(tutorial, tutorialsSeen);
			}
			// The location is set before setup runs, so FullFlight books at this location.
			Game.CurrentLocation = location;
			setup(profile, profile.GetLocationData(location));
		});
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
		return run.Do("wait 1.5");
	}

	private static void FullFlight(ProfileManager.PlayerProfile profile)
	{
		ProfileManager.PlayerProfile.FlightData flight = new ProfileManager.PlayerProfile.FlightData();
		// A plane booked to its maximum seats counts as a departure ready.
		flight.m_numPassengers = Global.GetMaxPlaneSeats();
		profile.AddFlightData(Game.CurrentLocation, Global.FlightDestinationType.MayanRiviera, flight);
	}

	private static void Bars(ProfileManager.PlayerProfile.LocationData data, int appeal, int satisfaction, int excitement)
	{
		data.m_appealEarned = appeal;
		data.m_satisfactionEarned = satisfaction;
		data.m_excitementEarned = excitement;
	}

	private static bool Active(GameRun run, string path)
	{
		return run.Find(path).active;
	}

	private static int Frame(GameRun run, string path)
	{
		return run.Find(path).GetComponent<PackedSprite>().CurrentFrame;
	}

	/// <summary>
	/// Taps and lets the fade run, then gives the screen that the tap loaded.
	/// </summary>
	private static ScreenManager.ScreenType ScreenAfterTap(GameRun run, string path)
	{
		// One second covers the fade to whatever screen the tap loads.
		run.Do("tap " + path + "\nwait 1");
		return GameRun.CurrentScreen;
	}

	[Fact]
	public void LogBookShowsTheLocationsProfileAndChecksTrophies()
	{
		GameRun run = WorldMap(Global.LocationType.Location2, (profile, data) =>
		{
			data.m_serviceRank = RankManager.ServiceRank.Rank2;
			// 20500 earned less 500 spent shows as $20,000, written with a thousands comma.
			data.m_moneyEarned = 20500;
			data.m_moneySpent = 500;
			// Rank2 at Location2 needs 7500 appeal, 30 satisfaction, 140 excitement.
			Bars(data, 3750, 15, 35);
			profile.ShoppingUnlocked = true;
			profile.DestinationTravelUnlocked = true;
			FullFlight(profile);
		});

		string show = run.Show();
		Assert.Contains("text " + LogBook + "LocationHeaderLabel: Agency 2", show);
		Assert.Contains("text " + LogBook + "LocationMoneyEarnedLabel: $20,000", show);
		Assert.Contains("text " + LogBook + "DeparturesReady/DeparturesReadyLabel: 1", show);
		// Rank2 lights two of the five stars.
		Assert.Equal(new[] { 1, 1, 0, 0, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(i => Frame(run, LogBook + "ServiceRankStar" + i)));
		// Half of the 7500 appeal and of the 30 satisfaction each give width 100; 35 of 140
		// excitement, a quarter, gives 50.
		Assert.Equal(100.0f, run.Find(LogBook + "Shopping/AppealProgressBar/FillLayer").GetComponent<ProgressBarLayer>().Width);
		Assert.Equal(100.0f, run.Find(LogBook + "Travel/SatisfactionProgressBar/FillLayer").GetComponent<ProgressBarLayer>().Width);
		Assert.Equal(50.0f, run.Find(LogBook + "Play/ExcitementProgressBar/FillLayer").GetComponent<ProgressBarLayer>().Width);
		Assert.Equal(1, Frame(run, LogBook + "AgencyImage"));
		// 20000 available at Location2 is the nest egg.
		Assert.True(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy10_Location02_NestEgg));
		// Location2 is only at Rank2, so its five-star trophy stays locked.
		Assert.False(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy11_Location02_5Star));
	}

	// Location1 at Rank1 needs 2600 appeal, 12 satisfaction, 60 excitement.
	[Theory]
	[InlineData(0, 1300, 3, 30, true, "Travel")]        // departures, satisfaction the lowest bar
	[InlineData(0, 1950, 9, 45, true, "Play")]          // departures, but satisfaction no lower than the others
	[InlineData(1000, 650, 6, 30, false, "Shopping")]   // money to spend, appeal the lowest bar
	[InlineData(999, 650, 6, 30, false, "Play")]        // not quite enough money
	[InlineData(1000, 650, 3, 30, true, "Travel")]      // travel comes before shopping
	public void LogBookHighlightsTheSuggestedAction(int money, int appeal, int satisfaction, int excitement, bool fullFlight, string suggested)
	{
		// Row one traced: appeal 1300 of 2600 and excitement 30 of 60 are halves, satisfaction 3
		// of 12 a quarter; with a departure ready, Travel is suggested. Rows three and four show
		// that 1000 money allows Shopping and 999 does not.
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) =>
		{
			data.m_moneyEarned = money;
			Bars(data, appeal, satisfaction, excitement);
			profile.ShoppingUnlocked = true;
			profile.DestinationTravelUnlocked = true;
			if (fullFlight)
			{
				FullFlight(profile);
			}
		});

		// Only the suggested action shows its active button and arrow; every other one shows its
		// plain button.
		foreach (string action in new[] { "Play", "Shopping", "Travel" })
		{
			string button = LogBook + action + "/" + action + "Button";
			Assert.Equal(action == suggested, Active(run, button + "Active"));
			Assert.Equal(action == suggested, Active(run, LogBook + action + "/ActiveArrow"));
			Assert.Equal(action != suggested, Active(run, button));
		}
	}

	[Fact]
	public void LockedShoppingAndTravelAndNoDeparturesAreHidden()
	{
		// An empty setup leaves shopping and travel locked and no flight booked.
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) => { });

		// The bars still show while all their buttons are hidden.
		Assert.True(Active(run, LogBook + "Shopping/AppealProgressBar"));
		Assert.True(Active(run, LogBook + "Travel/SatisfactionProgressBar"));
		foreach (string button in new[] { "Shopping/ShoppingButton", "Shopping/ShoppingButtonActive", "Travel/TravelButton", "Travel/TravelButtonActive" })
		{
			Assert.False(Active(run, LogBook + button));
		}
		Assert.False(Active(run, LogBook + "DeparturesReady"));
	}

	[Fact]
	public void FullBarsRankUpSaveTheProfileAndShowTheRankUpDialog()
	{
		// Exactly the Rank1 targets at Location1 fill all three bars.
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) => Bars(data, 2600, 12, 60));

		// The bars drain with input locked.
		run.Do("wait 2\ntap WorldMapRoot/WorldMapInterfaceScreen/BackButton");
		// Output records the refused tap with this message.
		Assert.Contains("BackButton does not take input now", run.Output.ToString());

		// Ten more seconds finish the drain: the rank rises to Rank2 and appeal starts again from
		// 0.
		run.Do("wait 10");
		ProfileManager.PlayerProfile.LocationData data = ProfileManager.Instance.CurrentPlayerProfile.GetLocationData(Global.LocationType.Location1);
		Assert.Equal(RankManager.ServiceRank.Rank2, data.m_serviceRank);
		Assert.Equal(0, data.m_appealEarned);
		Assert.Equal(1, Frame(run, LogBook + "ServiceRankStar2"));
		string show = run.Show();
		Assert.Contains("text WorldMapRoot/RankUpDialog/HeaderLabel: Rank Up!", show);
		Assert.Contains("text WorldMapRoot/RankUpDialog/Body1Label: Your agency has earned its second star.", show);

		run.Do("tap WorldMapRoot/RankUpDialog/ContinueButton\nwait 1");
		Assert.False(Active(run, "WorldMapRoot/RankUpDialog"));
		// Continuing marks the Rank2 sequence seen for this location and leaves the world map
		// current.
		Assert.True(ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenRankUpSequenceFor(Global.LocationType.Location1, RankManager.ServiceRank.Rank2));
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);

		// The new rank was saved when it was reached.
		new GameRun(saveFolder: run.SaveFolder).Do("wait 0.1");
		Assert.Equal(RankManager.ServiceRank.Rank2, ProfileManager.Instance.CurrentPlayerProfile.GetServiceRank(Global.LocationType.Location1));
	}

	[Theory]
	[InlineData(Global.LocationType.Location1, RankManager.ServiceRank.Rank2, ScreenManager.ScreenType.AgencyMap)]
	[InlineData(Global.LocationType.Location3, RankManager.ServiceRank.Rank3, ScreenManager.ScreenType.WorldMap)]
	[InlineData(Global.LocationType.Location3, RankManager.ServiceRank.Rank4, ScreenManager.ScreenType.Story)]
	public void AfterTheRankUpDialogsTheUnlockGoesToTheAgencyMapAndTheLastRankToTheOutro(Global.LocationType location, RankManager.ServiceRank rank, ScreenManager.ScreenType next)
	{
		GameRun run = WorldMap(location, (profile, data) =>
		{
			data.m_serviceRank = rank;
			// Bars far past any target raise the rank by one within 11 seconds.
			Bars(data, 100000, 1000, 1000);
		});
		run.Do("wait 11");
		// rank + 1 is the next enum value. Location1 reaching Rank3 leads to the agency map,
		// Location3 reaching Rank4 stays on the world map, and Rank5 there starts the outro.
		Assert.Equal(rank + 1, ProfileManager.Instance.CurrentPlayerProfile.GetServiceRank(location));

		Assert.Equal(next, ScreenAfterTap(run, "WorldMapRoot/RankUpDialog/ContinueButton"));
		if (next == ScreenManager.ScreenType.Story)
		{
			Assert.Equal(Global.StoryType.Outro, Game.CurrentStoryType);
		}
	}

	[Fact]
	public void AtTheTopRankFullBarsNeitherRankUpNorShowADialogAndGiveTheFiveStarTrophy()
	{
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) =>
		{
			// Rank5 with its sequence seen: the rank stays, no dialog shows, and Location1's
			// five-star trophy is given.
			data.m_serviceRank = RankManager.ServiceRank.Rank5;
			profile.SetHasSeenRankUpSequenceFor(Global.LocationType.Location1, RankManager.ServiceRank.Rank5, true);
		});
		run.Do("wait 11");

		Assert.Equal(RankManager.ServiceRank.Rank5, ProfileManager.Instance.CurrentPlayerProfile.GetServiceRank(Global.LocationType.Location1));
		Assert.Equal(1, Frame(run, LogBook + "ServiceRankStar5"));
		Assert.False(Active(run, "WorldMapRoot/RankUpDialog"));
		Assert.True(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy03_Location01_5Star));
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
	}

	// Each stage that explains comes on a first visit once its condition holds; reading on raises the
	// button the next stage points at above the darkness.
	[Theory]
	[InlineData(0, 0, 0, false, 1, Global.TutorialType.WorldMapExplainBars, "Play/PlayButtonActive")]
	[InlineData(1, 500, 0, false, 3, Global.TutorialType.WorldMapExplainMoneyEarned, "Shopping/ShoppingButtonActive")]
	[InlineData(2, 500, 100, false, 5, Global.TutorialType.WorldMapExplainSatisfaction, "Play/PlayButtonActive")]
	[InlineData(3, 500, 100, true, 7, Global.TutorialType.WorldMapPlaneFull, "Travel/TravelButtonActive")]
	public void WorldMapTutorialStagesComeInTurn(int seen, int money, int appeal, bool fullFlight, int stage, Global.TutorialType tutorial, string button)
	{
		// Row two traced: with the bars explained (seen 1) and 500 money earned, stage 3 explains
		// the money and raises the shopping button.
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) =>
		{
			for (int i = 0; i < seen; ++i)
			{
				// Marks the first seen tutorials by adding i to WorldMapExplainBars.
				profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars + i, true);
			}
			data.m_moneyEarned = money;
			data.m_appealEarned = appeal;
			if (fullFlight)
			{
				FullFlight(profile);
			}
		}, tutorialsSeen: false);

		GameObject darkness = ScreenManager.Instance.m_fullScreenDarknessLayer;
		// Showing a stage marks its tutorial seen at once.
		Assert.True(ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(tutorial));
		Assert.True(Active(run, "WorldMapRoot/TutorialStage" + stage + "/InfoWindow"));
		Assert.True(darkness.active);
		GameObject raised = run.Find(LogBook + button);
		// A lower render queue draws the button before the darkness, so it sits under it; after
		// Continue it is one above and drawn on top.
		Assert.True(raised.renderer.material.renderQueue < darkness.renderer.material.renderQueue);

		run.Do("tap WorldMapRoot/TutorialStage" + stage + "/InfoWindow/ContinueButton\nwait 1");
		Assert.False(Active(run, "WorldMapRoot/TutorialStage" + stage + "/InfoWindow"));
		Assert.True(Active(run, "WorldMapRoot/TutorialStage" + (stage + 1) + "/InfoWindow"));
		Assert.True(raised.active);
		Assert.True(raised.GetComponent<UIButton>().controlIsEnabled);
		Assert.Equal(darkness.renderer.material.renderQueue + 1, raised.renderer.material.renderQueue);
	}

	[Fact]
	public void WithNothingNewToExplainNoTutorialStageShows()
	{
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) =>
		{
			profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars, true);
			// With the bars explained, no money and only 100 appeal, no stage's condition holds,
			// so the darkness stays off and the money tutorial stays unseen.
			data.m_appealEarned = 100;
		}, tutorialsSeen: false);

		for (int stage = 1; stage <= 8; ++stage)
		{
			Assert.False(Active(run, "WorldMapRoot/TutorialStage" + stage + "/InfoWindow"));
		}
		Assert.False(ScreenManager.Instance.m_fullScreenDarknessLayer.active);
		Assert.False(ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainMoneyEarned));
	}

	[Theory]
	[InlineData(Global.LocationType.Location1, false, ScreenManager.ScreenType.InGameTutorial)]
	[InlineData(Global.LocationType.Location1, true, ScreenManager.ScreenType.InGame)]
	[InlineData(Global.LocationType.Location2, false, ScreenManager.ScreenType.InGame)]
	public void PlayStartsTheCareerTutorialOnlyAtTheFirstAgencyBeforeItIsSeen(Global.LocationType location, bool tutorialSeen, ScreenManager.ScreenType expected)
	{
		// Only Location1 with the career tutorial unseen starts the tutorial day.
		GameRun run = WorldMap(location, (profile, data) => profile.SetHasSeenTutorial(Global.TutorialType.Career, tutorialSeen));
		Assert.Equal(expected, ScreenAfterTap(run, LogBook + "Play/PlayButtonActive"));
	}

	[Theory]
	[InlineData(LogBook + "Shopping/ShoppingButton", ScreenManager.ScreenType.Shop)]
	[InlineData(LogBook + "Travel/TravelButton", ScreenManager.ScreenType.TravelMap)]
	[InlineData("WorldMapRoot/WorldMapInterfaceScreen/BackButton", ScreenManager.ScreenType.AgencyMap)]
	public void ShoppingTravelAndBackLeaveForTheirScreens(string button, ScreenManager.ScreenType expected)
	{
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) =>
		{
			profile.ShoppingUnlocked = true;
			profile.DestinationTravelUnlocked = true;
		});
		Assert.Equal(expected, ScreenAfterTap(run, button));
	}

	[Fact]
	public void TrophyShelfShowsTheLocationsTrophiesAndNamesTheHoveredOne()
	{
		GameRun run = WorldMap(Global.LocationType.Location1, (profile, data) =>
		{
			ProfileManager.PlayerProfile.TrophyData unlocked = new ProfileManager.PlayerProfile.TrophyData();
			unlocked.m_isUnlocked = true;
			// trophy02, the second of this location's eight trophies, is unlocked.
			profile.AddTrophyData("trophy02", unlocked);
		});
		run.Do("tap " + LogBook + "TrophiesButton\nwait 1.5");

		const string Shelf = "WorldMapRoot/TrophyShelf/TrophyShelfDialog/";
		GameObject[] icons = Array.FindAll(run.Find(Shelf).GetComponentsInChildren<PackedSprite>(), s => s.name == "Icon(Clone)").Select(s => s.gameObject).ToArray();
		Assert.Equal(8, icons.Length);
		// The unlocked second trophy shows frame 2; every locked one shows 0.
		Assert.Equal(new[] { 0, 2, 0, 0, 0, 0, 0, 0 }, icons.Select(icon => icon.GetComponent<PackedSprite>().CurrentFrame));
		// The rows run down from the shelf's top edge.
		TrophyShelfDialog shelf = run.Find(Shelf).GetComponent<TrophyShelfDialog>();
		// Row one sits at half the shelf height plus the trophy offset, row two one shelf height
		// lower: a height of 100 and an offset of 10 give 60 and -40.
		float top = shelf.m_shelfHeight / 2.0f + shelf.m_trophyOffset.y;
		Assert.Equal(new[] { top, top - shelf.m_shelfHeight }, icons.Select(icon => icon.transform.localPosition.y).Distinct());
		Assert.DoesNotContain(Shelf + "TrophyNameLabel", run.Show());

		// Clicking the icon found by that name shows its name and description.
		run.Do("click " + Shelf + "Icon(Clone)");
		string show = run.Show();
		Assert.Contains("text " + Shelf + "TrophyNameLabel: Earnings", show);
		Assert.Contains("text " + Shelf + "TrophyDescriptionLabel: Earn money at this agency.", show);

		run.Do("tap " + Shelf + "ContinueButton\nwait 1");
		// Without its trailing slash the path names the dialog itself, which Continue closes.
		Assert.False(Active(run, Shelf.TrimEnd('/')));
	}
}
