using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Destinations;

/// <summary>
/// A day at the beach and the destination's end, flown to from the travel map with a full
/// plane to the Mayan Riviera.
/// </summary>
public class BeachTests
{
	private const string Stations = "StageRoot/Stations/";
	private const string Tourists = "StageRoot/CharacterManager/";
	private const string Slush = "DestinationTypeRoot/MicroGameSlush/";
	private const string Turn = "DestinationTypeRoot/MicroGameSunTanTurn/";

	/// <summary>
	/// From the world map (every tutorial seen but those the setup clears) through the travel map to
	/// the beach.
	/// </summary>
	private static GameRun Beach(Action<ProfileManager.PlayerProfile> setup = null)
	{
		return FlyTo(Global.FlightDestinationType.MayanRiviera, setup);
	}

	private static GameModeDestinationBeach Mode()
	{
		return (GameModeDestinationBeach)ScreenManager.Instance.CurrentScreen.GameMode;
	}

	private static float Satisfaction(Customer tourist)
	{
		return tourist.GetComponent<GameModeDestinationBeachCustomer>().SatisfactionController.Satisfaction;
	}

	/// <summary>
	/// A service adds 0.1 (the game mode's boost) to the satisfaction of the frame before; within that
	/// frame it drains or fills by less than 0.001.
	/// </summary>
	private static void AssertRaisedByOneService(float before, Customer tourist)
	{
		Assert.InRange(Satisfaction(tourist), Math.Min(1.0f, before + 0.099f), Math.Min(1.0f, before + 0.101f));
	}

	/// <summary>
	/// The next tourist with a wish, once one asks.
	/// </summary>
	private static Customer NextWish(GameRun run)
	{
		WaitFor(run, () => CharacterManager.ActiveCustomers.Exists(HasWish), 30.0f);
		return CharacterManager.ActiveCustomers.Find(HasWish);
	}

	/// <summary>
	/// Drags the gesture's button to its end, once it shows.
	/// </summary>
	private static void Gesture(GameRun run, string gesture)
	{
		WaitFor(run, () => run.Find(gesture + "Button").active, 15.0f);
		run.Do("drag " + gesture + "Button " + gesture + "End");
	}

	/// <summary>
	/// Clicks the bar and plays the slush game.
	/// </summary>
	private static void MakeDrink(GameRun run)
	{
		run.Do("click " + Stations + "DrinkMaker");
		PlaySlush(run);
	}

	/// <summary>
	/// A slice across the coconut, a squirt into it; the clerk takes the drink.
	/// </summary>
	private static void PlaySlush(GameRun run)
	{
		Gesture(run, Slush + "GestureControl1/");
		Gesture(run, Slush + "GestureControl2/");
		WaitFor(run, () => !run.Find(Slush.TrimEnd('/')).active, 10.0f);
		run.Do("wait 0.5");
	}

	/// <summary>
	/// The kind of shell the tourist's balloon shows (0 for "request_seashell_01").
	/// </summary>
	private static int WantedShell(Customer tourist)
	{
		string balloon = tourist.BalloonController.m_balloonSprite.GetCurAnim().name;
		return int.Parse(balloon.Substring("request_seashell_0".Length)) - 1;
	}

	private static void PickShell(GameRun run, int kind)
	{
		int carried = Carried().Count;
		run.Do("click " + Stations + "SeaShellMaker/SeaShellSpot" + (kind + 1) + "/SeaShell(Clone)");
		WaitFor(run, () => Carried().Count > carried, 15.0f);
	}

	/// <summary>
	/// Grants the tourist's wish as a player would: dragged to a mat or the pool; brought a drink from
	/// the bar or the shell its balloon shows; turned over in the gesture game. Gives the tourist's
	/// satisfaction in the frame before the wish was granted.
	/// </summary>
	private static ServicesManager.ServiceType Serve(GameRun run, Customer tourist, out float before)
	{
		ServicesManager.ServiceType wish = tourist.DesiredService;
		switch (wish)
		{
			case ServicesManager.ServiceType.Suntan:
			case ServicesManager.ServiceType.Pool:
				Station spot = Array.Find(StationManager.Stations, s => s.SatisfiesService(wish) && s.CheckAvailability(tourist));
				run.Do("drag " + Tourists + tourist.name + " " + Stations + spot.name);
				break;
			case ServicesManager.ServiceType.Food:
				if (!Carried().Exists(item => item.GetComponent<FoodPlateStation>() != null))
				{
					MakeDrink(run);
				}
				run.Do("click " + Tourists + tourist.name);
				break;
			case ServicesManager.ServiceType.SeaShell:
				int kind = WantedShell(tourist);
				if (!Carried().Exists(item => item.GetComponent<SeaShellStation>() != null && (int)item.GetComponent<SeaShellStation>().ShellType == kind))
				{
					PickShell(run, kind);
				}
				run.Do("click " + Tourists + tourist.name);
				break;
			case ServicesManager.ServiceType.SuntanTurn:
				run.Do("click " + Tourists + tourist.name);
				Gesture(run, Turn + "GestureControl1/");
				break;
		}
		before = Satisfaction(tourist);
		for (float waited = 0.0f; tourist.DesiredService == wish; waited += Host.FrameTime)
		{
			Assert.True(waited < 20.0f, "the wish " + wish + " was not granted");
			before = Satisfaction(tourist);
			run.Do("wait 0.01");
		}
		return wish;
	}

	/// <summary>
	/// Grants the other tourists' wishes of the kinds given until a tourist asks for the wish.
	/// </summary>
	private static Customer WaitForWish(GameRun run, ServicesManager.ServiceType wish, params ServicesManager.ServiceType[] serving)
	{
		for (float start = Time.time; Time.time < start + 120.0f; run.Do("wait 0.5"))
		{
			Customer tourist = CharacterManager.ActiveCustomers.Find(t => HasWish(t) && t.DesiredService == wish);
			if (tourist != null)
			{
				return tourist;
			}
			tourist = CharacterManager.ActiveCustomers.Find(t => HasWish(t) && Array.IndexOf(serving, t.DesiredService) >= 0 && (t.WaitingForServiceAtStation || Array.Exists(StationManager.Stations, s => s.SatisfiesService(t.DesiredService) && s.CheckAvailability(t))));
			if (tourist != null)
			{
				Serve(run, tourist, out _);
			}
		}
		throw new Exception("nobody asked for " + wish);
	}

	/// <summary>
	/// Serves every wish (one to move once a spot is free) until the tally shows.
	/// </summary>
	private static void ServeEveryone(GameRun run)
	{
		while (!run.Find(Root + "DestinationTallyScreen").active)
		{
			Customer tourist = CharacterManager.ActiveCustomers.Find(t => HasWish(t) && (t.WaitingForServiceAtStation || Array.Exists(StationManager.Stations, s => s.SatisfiesService(t.DesiredService) && s.CheckAvailability(t))));
			if (tourist != null)
			{
				Serve(run, tourist, out _);
			}
			run.Do("wait 0.5");
			Assert.True(Time.time < 600.0f, "the day never ended");
		}
	}

	[Fact]
	public void OnTheFirstVisitTheTutorialsLeadToTheBeachWhereADrinkRaisesATouristsSatisfaction()
	{
		GameRun run = Beach(profile =>
		{
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationGeneric, false);
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationBeach, false);
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationBeachStartSlush, false);
			profile.SetHasSeenTutorial(Global.TutorialType.MicroGameSlush, false);
		});
		Assert.Equal(ScreenManager.ScreenType.Destination, GameRun.CurrentScreen);
		Assert.Contains("control " + Root + "GenericTutorialWindow/ContinueButton", run.Show());
		Assert.Contains("text " + Root + "GenericTutorialWindow/Label: Your travellers", run.Show());
		run.Do("tap " + Root + "GenericTutorialWindow/ContinueButton\nwait 1");
		Assert.DoesNotContain(Root + "GenericTutorialWindow/", run.Show());
		Assert.Contains("control " + Root + "BeachTutorialWindow/ContinueButton", run.Show());
		Assert.Contains("text " + Root + "BeachTutorialWindow/Label: Drag tourists", run.Show());
		run.Do("tap " + Root + "BeachTutorialWindow/ContinueButton\nwait 1");
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationGeneric));
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationBeach));

		// The clerk walks in, the day starts and the hint points at the bar.
		WaitFor(run, () => Mode().GameStateController.CurrentState.Name == "InGame", 10.0f);
		Assert.True(run.Find("DestinationTypeRoot/StartSlushTutorial").active);
		Customer tourist = NextWish(run);
		Assert.IsType<BeachUmbrellaStation>(tourist.CurrentStation);
		while (tourist.DesiredService != ServicesManager.ServiceType.Food)
		{
			Serve(run, tourist, out _);
			tourist = NextWish(run);
		}

		// The first drink shows how the slush game is played.
		run.Do("click " + Stations + "DrinkMaker");
		WaitFor(run, () => run.Find(Slush + "TutorialRoot/TutorialInfoPanel1").active, 15.0f);
		PlaySlush(run);
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.MicroGameSlush));
		Assert.False(run.Find("DestinationTypeRoot/StartSlushTutorial").active);
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationBeachStartSlush));
		FoodPlateStation drink = Carried()[0].GetComponent<FoodPlateStation>();
		Assert.Equal(FoodPlateStation.FoodType.Coconut, drink.FoodPlateType);

		Serve(run, tourist, out float before);
		AssertRaisedByOneService(before, tourist);
		Assert.Empty(Carried());
		Assert.False(drink.gameObject.active);
	}

	/// <summary>
	/// A tourist who wants a suntan is left waiting a while (its satisfaction drains), so that on the
	/// mat it still wants more than the sun and asks to be turned.
	/// </summary>
	[Fact]
	public void ATouristIsMovedToAMatOrThePoolAndGivenDrinksShellsAndTurnsEachRaisingItsSatisfaction()
	{
		GameRun run = Beach(profile => profile.SetHasSeenTutorial(Global.TutorialType.MicroGameGestureWindow, false));
		HashSet<ServicesManager.ServiceType> served = new HashSet<ServicesManager.ServiceType>();
		while (served.Count < 5)
		{
			Customer tourist = null;
			WaitFor(run, () => (tourist = CharacterManager.ActiveCustomers.Find(t => HasWish(t) && (t.DesiredService != ServicesManager.ServiceType.Suntan || Satisfaction(t) < 0.45f))) != null, 60.0f, "served " + string.Join(",", served));
			GameModeDestinationBeachCustomer beachTourist = tourist.GetComponent<GameModeDestinationBeachCustomer>();
			GameModeDestinationBeachCustomer.SunTanFlipStateType side = beachTourist.SunTanFlipState;
			ServicesManager.ServiceType wish = Serve(run, tourist, out float before);
			served.Add(wish);
			switch (wish)
			{
				case ServicesManager.ServiceType.Suntan:
					Assert.IsType<BeachMatStation>(tourist.CurrentStation);
					break;
				case ServicesManager.ServiceType.Pool:
					Assert.IsType<PoolStation>(tourist.CurrentStation);
					break;
				case ServicesManager.ServiceType.SuntanTurn:
					// The first turn shows how it is played.
					Assert.True(ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameGestureWindow));
					Assert.NotEqual(side, beachTourist.SunTanFlipState);
					AssertRaisedByOneService(before, tourist);
					break;
				default:
					AssertRaisedByOneService(before, tourist);
					break;
			}
			Assert.Equal(ServicesManager.ServiceType.None, tourist.DesiredService);
			Assert.False(HasWish(tourist));
		}
		Assert.Empty(Carried());
		Assert.Equal(3, Bar().NumLivesRemaining);
	}

	/// <summary>
	/// On Beginner nothing drains: every tourist served leaves satisfied, and counts as served.
	/// </summary>
	[Fact]
	public void AtTheDaysEndTheTallyCountsTheTouristsAndSavesTheSatisfactionAndTheWorldMapHasTheFlightEmptied()
	{
		GameRun run = Beach(Beginner);
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		int satisfaction = profile.GetLocationData(Global.LocationType.Location1).m_satisfactionEarned;
		ServeEveryone(run);
		AssertTheTallyBanksTheDay(run, profile, satisfaction, Global.FlightDestinationType.MayanRiviera);
	}

	/// <summary>
	/// Nobody is served: each tourist whose satisfaction runs out leaves and costs a life, until the
	/// trip fails.
	/// </summary>
	private static void LoseEveryLife(GameRun run)
	{
		WaitFor(run, () => Mode().GameStateController.CurrentState.Name == "InGame", 10.0f);
		Assert.Equal(3, Bar().NumLivesRemaining);
		WaitFor(run, () => Bar().NumLivesRemaining < 3, 120.0f);
		Assert.Equal(2, Bar().NumLivesRemaining);
		Assert.Equal(1, Bar().CustomersLost);
		Customer leaving = CharacterManager.ActiveCustomers.Find(t => t.BrainController.CurrentState.Name == "LeaveAgency");
		Assert.True(Satisfaction(leaving) <= 0.0f);
		// The lost life's mark shows when its trail reaches it.
		Assert.False(run.Find(Root + "DestinationTopInterfaceBar/LifeSprite1").active);
		run.Do("wait 3");
		Assert.True(run.Find(Root + "DestinationTopInterfaceBar/LifeSprite1").active);

		WaitFor(run, () => Mode().GameStateController.CurrentState.Name == "Failed", 120.0f);
		Assert.Equal(0, Bar().NumLivesRemaining);
		Assert.Equal(3, Bar().CustomersLost);
		Assert.Equal(0, Bar().CustomersServed);
		run.Do("wait 1");
	}

	[Fact]
	public void WithEveryLifeLostTheTripFailsAndIsRetriedOrLeftForTheWorldMap()
	{
		GameRun run = Beach();
		LoseEveryLife(run);
		Assert.Equal("Failed", Mode().GameStateController.CurrentState.Name);
		Assert.Contains("control " + Root + "DestinationFailedScreen/YesButton", run.Show());
		Assert.True(Time.timeScale < 0.001f);

		run.Do("tap " + Root + "DestinationFailedScreen/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.Destination, GameRun.CurrentScreen);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.DoesNotContain(Root + "DestinationFailedScreen/", run.Show());
		LoseEveryLife(run);

		run.Do("tap " + Root + "DestinationFailedScreen/NoButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
		// The plane waits, full, for another try.
		Assert.Equal(8, ProfileManager.Instance.CurrentPlayerProfile.GetFlightData(Global.LocationType.Location1, Global.FlightDestinationType.MayanRiviera).m_numPassengers);
	}

	[Fact]
	public void TheTopBarsMenuPausesTheBeachResumesItAndLeadsToTheWorldMap()
	{
		GameRun run = Beach();
		Customer tourist = NextWish(run);
		run.Do("tap " + Root + "DestinationTopInterfaceBar/MenuButton\nwait 1");
		Assert.Contains("control " + Root + "InGameMainMenu/ResumeButton", run.Show());
		float satisfaction = Satisfaction(tourist);
		float timeLeft = DayManager.TimeRemainingFactor;
		run.Do("wait 5");
		Assert.Equal(satisfaction, Satisfaction(tourist));
		Assert.Equal(timeLeft, DayManager.TimeRemainingFactor);

		run.Do("tap " + Root + "InGameMainMenu/ResumeButton\nwait 2");
		Assert.DoesNotContain(Root + "InGameMainMenu/", run.Show());
		Assert.True(Satisfaction(tourist) < satisfaction);
		Assert.True(DayManager.TimeRemainingFactor < timeLeft);

		run.Do("tap " + Root + "DestinationTopInterfaceBar/MenuButton\nwait 1\ntap " + Root + "InGameMainMenu/WorldMapButton\nwait 1\ntap " + Root + "WorldMapYesNoPrompt/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
	}

	[Fact]
	public void ATouristTakesOnlyTheShellItAskedForAndTheBarKeepsADrinkTheClerkHasNoHandFor()
	{
		GameRun run = Beach(Beginner);
		ServicesManager.ServiceType[] moves = { ServicesManager.ServiceType.Suntan, ServicesManager.ServiceType.Pool };
		Customer tourist = WaitForWish(run, ServicesManager.ServiceType.SeaShell, ServicesManager.ServiceType.Suntan, ServicesManager.ServiceType.Pool, ServicesManager.ServiceType.Food, ServicesManager.ServiceType.SuntanTurn);
		int wanted = WantedShell(tourist);
		int other = (wanted + 1) % 3;
		PickShell(run, other);
		SeaShellStation wrongShell = Carried()[0].GetComponent<SeaShellStation>();
		// The sand lays another shell of that kind in its place.
		Assert.Equal((SeaShellStation.SeaShellType)other, run.Find(Stations + "SeaShellMaker/SeaShellSpot" + (other + 1) + "/SeaShell(Clone)").GetComponent<SeaShellStation>().ShellType);
		float satisfaction = Satisfaction(tourist);
		run.Do("click " + Tourists + tourist.name + "\nwait 8");
		Assert.Equal(ServicesManager.ServiceType.SeaShell, tourist.DesiredService);
		Assert.True(tourist.WaitingForServiceAtStation);
		Assert.Equal(satisfaction, Satisfaction(tourist));
		Assert.Equal(new List<GameObject> { wrongShell.gameObject }, Carried());

		Serve(run, tourist, out float before);
		AssertRaisedByOneService(before, tourist);
		Assert.Equal(new List<GameObject> { wrongShell.gameObject }, Carried());

		// One hand free: the first drink is taken, the second waits on the counter, and the bar makes
		// no other until it is gone.
		MakeDrink(run);
		Assert.Equal(2, Carried().Count);
		MakeDrink(run);
		Assert.Equal(2, Carried().Count);
		FoodPlateStation onCounter = run.Find(Stations + "DrinkMaker/Coconut(Clone)").GetComponent<FoodPlateStation>();
		Assert.DoesNotContain(onCounter.gameObject, Carried());
		run.Do("click " + Stations + "DrinkMaker\nwait 8");
		Assert.False(run.Find(Slush.TrimEnd('/')).active);

		tourist = WaitForWish(run, ServicesManager.ServiceType.Food, moves);
		Serve(run, tourist, out before);
		AssertRaisedByOneService(before, tourist);
		Assert.Equal(new List<GameObject> { wrongShell.gameObject }, Carried());
		run.Do("click " + Stations + "DrinkMaker/Coconut(Clone)");
		WaitFor(run, () => Carried().Contains(onCounter.gameObject), 15.0f);
		run.Do("click " + Stations + "DrinkMaker");
		WaitFor(run, () => run.Find(Slush.TrimEnd('/')).active, 15.0f);
	}
}
