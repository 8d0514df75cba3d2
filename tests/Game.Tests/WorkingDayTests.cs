/*
 * Plays working days at the first agency through GameRun input commands. It checks customers, the
 * clerk's brain states, the top bar and the end-of-day tallies. StartDay makes a profile with the
 * chosen setup, loads the world map and taps play. The helpers then poll the game with half-second
 * waits until a condition holds, failing after a time limit. Serve, MoveCustomersOn and
 * ServeEveryone act as a player would: they drag customers to desks offering the service they want
 * and click those waiting to be served. PlayTheFlightGame answers the flight mini game whenever it
 * is open, so a customer at the destination desk is not left waiting on it.
 */
using System;
using UnityEngine;
using Xunit;
using static Runs;

/// <summary>
/// A working day at the agency, played through the host from the world map with a
/// profile that has seen the career tutorial.
/// </summary>
public class WorkingDayTests
{
	/// <summary>
	/// Path prefixes; object names such as Customer(0) or BrochureStation_Version1 are appended to
	/// them.
	/// </summary>
	private const string Desks = "StageRoot/Stations/";
	private const string Customers = "StageRoot/CharacterManager/";
	private const string TopBar = "InGameRoot/InGameTopInterfaceBar/";

	private static GameRun StartDay(Global.DifficultyType difficulty = Global.DifficultyType.Casual)
	{
		// The career, flight game and bars tutorials are marked seen, so the day goes straight to
		// play with no tutorial in the way.
		return StartDay(profile =>
		{
			profile.Difficulty = difficulty;
			profile.SetHasSeenTutorial(Global.TutorialType.Career, true);
			profile.SetHasSeenTutorial(Global.TutorialType.MicroGameFlight, true);
			profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars, true);
		});
	}

	/// <summary>
	/// A working day at the agency, played from the world map with a new profile set up as the test
	/// needs.
	/// </summary>
	internal static GameRun StartDay(Action<ProfileManager.PlayerProfile> setup)
	{
		GameRun run = NewProfile(setup);
		// The world map is loaded directly. Three seconds pass before play is tapped and two more
		// for the day to load.
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
		return run.Do("wait 3\ntap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 2");
	}

	private static void WaitFor(GameRun run, Func<bool> condition, float seconds)
	{
		// The condition is checked before each half-second wait, so one already true costs
		// nothing. A budget allows seconds / 0.5 waits: 30 s gives up to 60 before the assert
		// fails.
		for (float waited = 0.0f; !condition(); waited += 0.5f)
		{
			Assert.True(waited < seconds, "waited " + seconds + " s in vain");
			run.Do("wait 0.5");
		}
	}

	private static Customer FirstCustomer()
	{
		// The tests address this customer as Customer(0).
		return CharacterManager.ActiveCustomers[0];
	}

	private static InGameTopInterfaceBar Bar()
	{
		return ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot.m_inGameTopInterfaceBar;
	}

	/// <summary>
	/// Waits for the first customer to sit down in the waiting area.
	/// </summary>
	private static Customer WaitForTheFirstCustomer(GameRun run)
	{
		// Both checks are needed: a customer can be active while still walking in, with no station
		// yet.
		WaitFor(run, () => CharacterManager.NumActiveCustomers > 0 && FirstCustomer().CurrentStation != null, 30.0f);
		return FirstCustomer();
	}

	/// <summary>
	/// Drags the customer to the desk, clicks the desk and waits until the service is done.
	/// </summary>
	private static void Serve(GameRun run, Customer customer, string desk)
	{
		// The wanted service is captured before the drag, because DesiredService moves on to the
		// next service once this one is done.
		ServicesManager.ServiceType service = customer.DesiredService;
		run.Do("drag " + Customers + customer.name + " " + Desks + desk + "\nclick " + Desks + desk);
		// PlayTheFlightGame always returns true, so it runs on every poll, answering the flight
		// game if the desk opened it, without changing the condition.
		WaitFor(run, () => PlayTheFlightGame(run) && customer.AlreadyHadService(service), 20.0f);
	}

	/// <summary>
	/// Books the first destination the flight game offers, if it is open.
	/// </summary>
	private static bool PlayTheFlightGame(GameRun run)
	{
		// An active right button marks the flight game as open; when it is closed nothing is
		// tapped.
		if (run.Find("InGameRoot/MicroGameFlight/RightButton").active)
		{
			run.Do("tap InGameRoot/MicroGameFlight/RightButton\ntap InGameRoot/MicroGameFlight/ConfirmButton");
		}
		return true;
	}

	/// <summary>
	/// Moves the customers on as a player would: one waiting at a desk is clicked to have the clerk
	/// serve it, one waiting to move is dragged to a free desk offering what it wants.
	/// </summary>
	internal static void MoveCustomersOn(GameRun run)
	{
		// ToArray fixes the set walked, so commands that add or remove customers don't disturb the
		// loop.
		foreach (Customer customer in CharacterManager.ActiveCustomers.ToArray())
		{
			if (customer.WaitingForServiceAtStation)
			{
				run.Do("click " + Customers + customer.name);
			}
			else if (customer.WaitingToMoveToAnotherStation)
			{
				// The first desk that offers the wanted service and can take this customer is
				// used; if none can, the customer waits for a later pass.
				Station desk = Array.Find(StationManager.Stations, s => s.SatisfiesService(customer.DesiredService) && s.CheckAvailability(customer));
				if (desk != null)
				{
					run.Do("drag " + Customers + customer.name + " " + Desks + desk.name);
				}
			}
		}
	}

	/// <summary>
	/// Plays as a player would until the day's tally shows, booking the flight game's first offer.
	/// </summary>
	private static void ServeEveryone(GameRun run)
	{
		// At most 300 rounds of about a second each, stopping once the tally screen is active;
		// running out does not fail, so callers check the result themselves.
		for (int i = 0; i < 300 && !run.Find("InGameRoot/InGameTallyScreen").active; ++i)
		{
			PlayTheFlightGame(run);
			MoveCustomersOn(run);
			run.Do("wait 1");
		}
	}

	[Fact]
	public void ACustomerIsDraggedToEachDeskServedByTheClerkAndPaysAtTheCash()
	{
		GameRun run = StartDay();
		Customer customer = WaitForTheFirstCustomer(run);
		// The first customer sits at the first waiting station and wants a brochure first.
		Assert.Equal("WaitingStation_Version1", customer.CurrentStation.name);
		Assert.True(run.Find(TopBar + "ClockSprite").active);
		Assert.Equal(ServicesManager.ServiceType.Brochure, customer.DesiredService);

		// Here the customer, not the desk, is clicked; seven seconds cover the brochure, after
		// which the customer wants a flight.
		run.Do("drag " + Customers + "Customer(0) " + Desks + "BrochureStation_Version1\nclick " + Customers + "Customer(0)\nwait 7");
		Assert.True(customer.AlreadyHadService(ServicesManager.ServiceType.Brochure));
		Assert.Equal(ServicesManager.ServiceType.Flight, customer.DesiredService);

		// The destination desk opens the flight game within three seconds; booking moves the
		// customer on to tickets.
		run.Do("drag " + Customers + "Customer(0) " + Desks + "DestinationStation_Version1\nclick " + Desks + "DestinationStation_Version1\nwait 3");
		Assert.Contains("control InGameRoot/MicroGameFlight/RightButton", run.Show());
		run.Do("tap InGameRoot/MicroGameFlight/RightButton\ntap InGameRoot/MicroGameFlight/ConfirmButton\nwait 4");
		Assert.Equal(ServicesManager.ServiceType.Tickets, customer.DesiredService);

		run.Do("drag " + Customers + "Customer(0) " + Desks + "TicketStation_Version1\nclick " + Desks + "TicketStation_Version1");
		// After tickets the customer heads to the cash desk by itself; no money counts until it
		// pays there.
		WaitFor(run, () => customer.CurrentStation != null && customer.CurrentStation.Type == Station.StationType.Cash, 15.0f);
		Assert.Equal(0, Bar().MoneyEarned);

		run.Do("click " + Desks + "CashStation_Version1\nwait 6");
		// One customer pays $110, counts as served and then leaves.
		Assert.Contains("text " + TopBar + "MoneyVariable: $110", run.Show());
		Assert.Equal(1, Bar().CustomersServed);
		Assert.IsType<CustomerBrainState_LeaveAgency>(customer.BrainController.CurrentState);
	}

	[Fact]
	public void ACustomerDroppedWhereItsServiceIsNotOfferedGoesBackToItsSeat()
	{
		GameRun run = StartDay();
		Customer customer = WaitForTheFirstCustomer(run);
		Vector3 seat = customer.transform.position;

		// It wants the brochure; the tickets desk and the empty floor don't take it.
		run.Do("drag " + Customers + "Customer(0) " + Desks + "TicketStation_Version1\nwait 1");
		Assert.Equal("WaitingStation_Version1", customer.CurrentStation.name);
		Assert.Equal(seat, customer.transform.position);
		Assert.True(customer.WaitingToMoveToAnotherStation);
		// The failed drop leaves nothing held.
		Assert.Null(((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject);

		// A drop on the door, which is no desk, sends the customer back to the same seat.
		run.Do("drag " + Customers + "Customer(0) StageRoot/CustomerPath/Door\nwait 1");
		Assert.Equal("WaitingStation_Version1", customer.CurrentStation.name);
		Assert.Equal(seat, customer.transform.position);
	}

	[Fact]
	public void WhenAWaitingCustomerLeavesItsSeatTheOneBehindMovesUp()
	{
		GameRun run = StartDay();
		Customer first = WaitForTheFirstCustomer(run);
		Vector3 firstSeat = first.transform.position;
		// The second customer may take up to 40 s to arrive and sit, in a seat other than the
		// first's.
		WaitFor(run, () => CharacterManager.NumActiveCustomers > 1 && CharacterManager.ActiveCustomers[1].CurrentStation != null, 40.0f);
		Customer second = CharacterManager.ActiveCustomers[1];
		Assert.NotEqual(firstSeat, second.transform.position);

		// Dragging the first customer away frees the front seat, and within a second the second
		// moves up into it.
		run.Do("drag " + Customers + first.name + " " + Desks + "BrochureStation_Version1\nwait 1");
		Assert.Equal("WaitingStation_Version1", second.CurrentStation.name);
		Assert.Equal(firstSeat, second.transform.position);
	}

	[Fact]
	public void ARightClickClearsTheClerksQueueAndTheDeskCanBeQueuedAgain()
	{
		GameRun run = StartDay();
		Customer customer = WaitForTheFirstCustomer(run);
		Player clerk = CharacterManager.Player;
		run.Do("drag " + Customers + "Customer(0) " + Desks + "BrochureStation_Version1\nclick " + Desks + "BrochureStation_Version1");
		Assert.IsType<PlayerBrainState_PerformServiceOnCustomerAtStation>(clerk.BrainController.CurrentState);
		// The desk's checkbox shows the queue position, number1 for the only job queued.
		Assert.Equal("number1", run.Find(Desks + "BrochureStation_Version1/Checkbox(Clone)").GetComponent<PackedSprite>().GetCurAnim().name);

		// The trailing 1 makes this a right click, which empties the clerk's queue: the clerk goes
		// idle and the checkbox hides, while the customer stays waiting, unserved.
		run.Do("click " + Desks + "BrochureStation_Version1 1\nwait 5");
		Assert.IsType<PlayerBrainState_Idle>(clerk.BrainController.CurrentState);
		Assert.False(run.Find(Desks + "BrochureStation_Version1/Checkbox(Clone)").active);
		Assert.True(customer.WaitingForServiceAtStation);
		Assert.False(customer.AlreadyHadService(ServicesManager.ServiceType.Brochure));

		// Clicking the customer queues the desk again, and this time the service completes.
		run.Do("click " + Customers + "Customer(0)\nwait 7");
		Assert.True(customer.AlreadyHadService(ServicesManager.ServiceType.Brochure));
	}

	[Fact]
	public void ClickingTheCashDeskAsACustomerHeadsThereSendsTheClerkToWaitAndServeIt()
	{
		GameRun run = StartDay();
		Customer customer = WaitForTheFirstCustomer(run);
		Serve(run, customer, "BrochureStation_Version1");
		Serve(run, customer, "DestinationStation_Version2");
		Serve(run, customer, "TicketStation_Version1");
		// After tickets the customer is still walking, so the cash desk is clicked before it
		// arrives.
		Assert.IsType<CustomerBrainState_MoveToStation>(customer.BrainController.CurrentState);

		Player clerk = CharacterManager.Player;
		run.Do("click " + Desks + "CashStation_Version1");
		// The clerk waits at the desk for the customer instead of serving at once.
		Assert.IsType<PlayerBrainState_WaitAtStationBeforePerformingService>(clerk.BrainController.CurrentState);
		WaitFor(run, () => Bar().CustomersServed == 1, 20.0f);
		Assert.Equal(110, Bar().MoneyEarned);
	}

	[Fact]
	public void ACustomerLeftWaitingLosesAHeartAtATimeThenCostsALifeAndLeaves()
	{
		GameRun run = StartDay();
		Customer customer = WaitForTheFirstCustomer(run);
		// A waiting customer starts with three hearts and loses one within 21 seconds, while lives
		// stay at three.
		Assert.Equal(3, customer.PatienceController.HeartsRemaining);
		run.Do("wait 21");
		Assert.Equal(2, customer.PatienceController.HeartsRemaining);
		Assert.Equal(3, Bar().NumLivesRemaining);

		// Up to 45 more seconds for the last heart, then three for the life to go: life sprite 1
		// stays shown and sprite 2 hides.
		WaitFor(run, () => customer.PatienceController.HeartsRemaining == 0, 45.0f);
		run.Do("wait 3");
		Assert.Equal(2, Bar().NumLivesRemaining);
		Assert.True(run.Find(TopBar + "LifeSprite1").active);
		Assert.False(run.Find(TopBar + "LifeSprite2").active);
		Assert.IsType<CustomerBrainState_LeaveAgency>(customer.BrainController.CurrentState);
	}

	[Fact]
	public void AtClosingTheTalliesBankTheDayAndBookThePassengersThenTheWorldMapOpens()
	{
		GameRun run = StartDay();
		ServeEveryone(run);
		Assert.True(run.Find(TopBar + "ClosedSignSprite").active);
		int earned = Bar().MoneyEarned;
		int excitement = Bar().Excitement;
		// Three customers at $110 each make $330 on the casual first day.
		Assert.Equal(330, earned);

		// Six seconds fill the tally, and the day's money and excitement are banked in the
		// profile, with the stage number set to 1.
		run.Do("wait 6");
		Assert.Contains("text InGameRoot/InGameTallyScreen/MoneyEarntLabel: $330", run.Show());
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		Assert.Equal(330, profile.GetMoneyAvailable(Global.LocationType.Location1));
		Assert.Equal(excitement, profile.GetLocationData(Global.LocationType.Location1).m_excitementEarned);
		Assert.Equal(1, profile.GetLocationStageNumber(Global.LocationType.Location1));

		run.Do("tap InGameRoot/InGameTallyScreen/ContinueButton\nwait 6");
		FlightSeatingPlan plan = run.Find("InGameRoot/InGameFlightDestinationTallyScreen/SeatingPlan(Clone)").GetComponent<FlightSeatingPlan>();
		// NewNumFullSeats counts the seats filled after today's bookings. Once the count has
		// caught up, seat booked - 1 is lit and seat booked is still empty.
		int booked = plan.NewNumFullSeats;
		Assert.Equal(booked, plan.CurrentNumFullSeats);
		Assert.Equal(1, plan.m_seatSprites[booked - 1].CurrentFrame);
		Assert.Equal(0, plan.m_seatSprites[booked].CurrentFrame);
		// The seat at index GetMaxPlaneSeats is hidden, so the plan shows no more seats than a
		// plane has.
		Assert.False(plan.m_seatSprites[Global.GetMaxPlaneSeats()].gameObject.active);
		int passengers = 0;
		// Passengers are summed over every destination, with no data counting as zero; the day's
		// three customers booked three.
		foreach (Global.FlightDestinationType destination in Enum.GetValues(typeof(Global.FlightDestinationType)))
		{
			ProfileManager.PlayerProfile.FlightData flight = profile.GetFlightData(Global.LocationType.Location1, destination);
			passengers += flight != null ? flight.m_numPassengers : 0;
		}
		Assert.Equal(3, passengers);
		Assert.True(profile.ShoppingUnlocked);

		run.Do("tap InGameRoot/InGameFlightDestinationTallyScreen/ContinueButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);

		// The second day starts with the excitement earned on the first.
		Play(run, "wait 3\ntap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 2");
		Assert.Equal(excitement, Bar().Excitement);
	}

	[Fact]
	public void WhenEveryLifeIsLostTheFailedWindowRetriesTheDayOrGoesToTheWorldMap()
	{
		// On Expert with nobody served, the lives run out within the 150-second budget.
		GameRun run = StartDay(Global.DifficultyType.Expert);
		WaitFor(run, () => run.Find("InGameRoot/InGameFailedScreen").active, 150.0f);
		Assert.Equal(0, Bar().NumLivesRemaining);
		run.Do("wait 1");
		// With the failed window up, time is stopped: the time scale is near zero.
		Assert.True(Time.timeScale < 0.001f);

		// Yes restarts the day with three lives and time running again.
		run.Do("tap InGameRoot/InGameFailedScreen/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.InGame, GameRun.CurrentScreen);
		Assert.Equal(3, Bar().NumLivesRemaining);
		Assert.Equal(1.0f, Time.timeScale);

		WaitFor(run, () => run.Find("InGameRoot/InGameFailedScreen").active, 150.0f);
		run.Do("tap InGameRoot/InGameFailedScreen/NoButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void ThePauseMenuPausesTheDayEscapeClosesItAndItsOptionsSetTheDifficulty()
	{
		GameRun run = StartDay();
		run.Do("tap " + TopBar + "MenuButton\nwait 1");
		Assert.Contains("control InGameRoot/InGameMainMenu/ResumeButton", run.Show());
		Assert.True(Time.timeScale < 0.001f);
		// Escape closes the pause menu as Resume would and restores the time scale.
		run.Do("key Escape\nwait 1");
		Assert.DoesNotContain("InGameMainMenu", run.Show());
		Assert.Equal(1.0f, Time.timeScale);

		run.Do("tap " + TopBar + "MenuButton\nwait 1\ntap InGameRoot/InGameMainMenu/OptionsButton\nwait 1");
		Assert.Contains("text InGameRoot/OptionsDialogPC/DifficultyLabel: Casual", run.Show());
		// Two presses go from Casual to Expert, and the profile changes before Apply is tapped.
		run.Do("tap InGameRoot/OptionsDialogPC/DifficultyPlusButton\ntap InGameRoot/OptionsDialogPC/DifficultyPlusButton\nwait 1");
		Assert.Contains("text InGameRoot/OptionsDialogPC/DifficultyLabel: Expert", run.Show());
		Assert.Equal(Global.DifficultyType.Expert, ProfileManager.Instance.CurrentPlayerProfile.Difficulty);
		run.Do("tap InGameRoot/OptionsDialogPC/DifficultyMinusButton\nwait 1");
		Assert.Equal(Global.DifficultyType.Casual, ProfileManager.Instance.CurrentPlayerProfile.Difficulty);

		run.Do("tap InGameRoot/OptionsDialogPC/ApplyButton\nwait 1\ntap InGameRoot/InGameMainMenu/ResumeButton\nwait 1");
		Assert.DoesNotContain("InGameMainMenu", run.Show());
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void ThePauseMenuPromptsGoBackToTheMenuOrLoadTheMainMenuOrTheWorldMap()
	{
		GameRun run = StartDay();
		run.Do("tap " + TopBar + "MenuButton\nwait 1\ntap InGameRoot/InGameMainMenu/MainMenuButton\nwait 1");
		Assert.Contains("control InGameRoot/MainMenuYesNoPrompt/YesButton", run.Show());
		run.Do("tap InGameRoot/MainMenuYesNoPrompt/NoButton\nwait 1");
		Assert.Contains("control InGameRoot/InGameMainMenu/ResumeButton", run.Show());
		// No returns to the pause menu; Yes loads the front end.
		run.Do("tap InGameRoot/InGameMainMenu/MainMenuButton\nwait 1\ntap InGameRoot/MainMenuYesNoPrompt/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);

		// A fresh day checks the world map button in the same way.
		run = StartDay();
		run.Do("tap " + TopBar + "MenuButton\nwait 1\ntap InGameRoot/InGameMainMenu/WorldMapButton\nwait 1\ntap InGameRoot/WorldMapYesNoPrompt/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
		Assert.Equal(1.0f, Time.timeScale);
	}
}
