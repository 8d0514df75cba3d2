using System;
using UnityEngine;
using Xunit;
using static Runs;

/// <summary>
/// The career tutorial's day, its skip and its end when started from the help pages,
/// played through the host.
/// </summary>
public class TutorialTests
{
	private const string Desks = "StageRoot/Stations/";
	private const string Customers = "StageRoot/CharacterManager/";
	private const string Tutorial = "InGameTutorialRoot/";
	private const string Flight = "InGameRoot/MicroGameFlight/";
	private const string Skip = "InGameRoot/InGameTopInterfaceBar/SkipButton";

	/// <summary>
	/// A fresh profile at the location's world map (Location1 unless given); play there opens the tutorial
	/// until its start dialog at the first agency, the working day elsewhere.
	/// </summary>
	private static GameRun StartTutorial(Global.LocationType location = Global.LocationType.Location1)
	{
		GameRun run = NewProfile(profile => profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars, true));
		Game.CurrentLocation = location;
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
		return Play(run, "wait 3\ntap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 5");
	}

	/// <summary>
	/// The frontend with a saved profile, from where the help pages' tutorial button and yes load the tutorial.
	/// </summary>
	private static GameRun StartTutorialFromHelp()
	{
		return Play(AtTitle(), "tap FrontendRoot/TitleScreen/HowToPlayButton\nwait 1.5\ntap HowToPlayRoot/HowToPlayInterfaceScreen/TutorialButton\nwait 1\n" +
			"tap HowToPlayRoot/PlayTutorialYesNoDialog/YesButton\nwait 6");
	}

	private static void WaitFor(GameRun run, Func<bool> condition)
	{
		for (float waited = 0.0f; !condition(); waited += 0.5f)
		{
			Assert.True(waited < 20.0f, "waited in vain");
			run.Do("wait 0.5");
		}
	}

	/// <summary>
	/// Waits until the step's text shows.
	/// </summary>
	private static void WaitForStep(GameRun run, string step)
	{
		WaitFor(run, () => run.Show().Contains("text " + Tutorial + step + "/InfoWindow/Label"));
	}

	private static void DragAndServe(GameRun run, string customer, string desk)
	{
		Play(run, "drag " + Customers + customer + " " + Desks + desk + "\nclick " + Customers + customer + "\nwait 1");
	}

	/// <summary>
	/// Turns the globe until the customer likes the destination (the tutorial shows confirm only then) and books it.
	/// </summary>
	private static void Fly(GameRun run)
	{
		WaitFor(run, () => run.Find(Flight + "RightButton").active);
		for (int turn = 0; turn < 12 && !run.Find(Flight + "ConfirmButton").active; ++turn)
		{
			Play(run, "tap " + Flight + "RightButton\nwait 1.2");
		}
		Play(run, "tap " + Flight + "ConfirmButton\nwait 1");
	}

	/// <summary>
	/// Follows the steps from the start dialog until the second customer waits to be dragged.
	/// </summary>
	private static void ServeTheFirstCustomer(GameRun run)
	{
		Play(run, "tap " + Tutorial + "StartDialog/ContinueButton");
		WaitForStep(run, "Step01_dragCustomer01ToStation01");
		DragAndServe(run, "Customer001", "BrochureStation_Version1");
		WaitForStep(run, "Step04_dragCustomer01ToStation02");
		DragAndServe(run, "Customer001", "DestinationStation_Version1");
		Fly(run);
		WaitForStep(run, "Step08_dragCustomer02ToStation01");
	}

	/// <summary>
	/// Follows the steps from the second customer's first drag until the end dialog.
	/// </summary>
	private static void ServeTheSecondCustomerAndTakeThePay(GameRun run)
	{
		DragAndServe(run, "Customer002", "DestinationStation_Version2");
		Fly(run);
		WaitForStep(run, "Step11_dragCustomer02ToStation02");
		DragAndServe(run, "Customer002", "TicketStation_Version1");
		WaitForStep(run, "Step14_customersReadyToPay");
		Play(run, "click " + Desks + "CashStation_Version1");
		WaitFor(run, () => run.Show().Contains("control " + Tutorial + "EndDialog/ContinueButton"));
	}

	private static bool TutorialSeen
	{
		get { return ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.Career); }
	}

	[Fact]
	public void TheTutorialDayLeadsThroughTwoCustomersAndEndsInTheWorkingDay()
	{
		GameRun run = StartTutorial();
		Assert.Equal(ScreenManager.ScreenType.InGameTutorial, GameRun.CurrentScreen);
		Assert.Contains("text " + Tutorial + "StartDialog/Label: Welcome", run.Show());
		Assert.Equal(0, CharacterManager.NumActiveCustomers);

		ServeTheFirstCustomer(run);
		Assert.True(CharacterManager.ActiveCustomers[0].AlreadyHadService(ServicesManager.ServiceType.Flight));
		Assert.Equal(Station.StationType.Cash, CharacterManager.ActiveCustomers[0].CurrentStation.Type);
		Assert.Equal("WaitingStation_Version1", CharacterManager.ActiveCustomers[1].CurrentStation.name);

		ServeTheSecondCustomerAndTakeThePay(run);
		Assert.Equal(0, CharacterManager.NumActiveCustomers);
		Assert.False(TutorialSeen);

		Play(run, "tap " + Tutorial + "EndDialog/ContinueButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.InGame, GameRun.CurrentScreen);
		Assert.True(TutorialSeen);
		Assert.DoesNotContain("SkipButton", run.Show());
	}

	[Fact]
	public void SkipAsksNoReturnsToTheStepYesEndsTheTutorialAsSeen()
	{
		GameRun run = StartTutorial();
		Play(run, "tap " + Tutorial + "StartDialog/ContinueButton");
		WaitForStep(run, "Step01_dragCustomer01ToStation01");

		Play(run, "tap " + Skip + "\nwait 1");
		Assert.Contains("text " + Tutorial + "SkipDialog/Label: Skip the tutorial?", run.Show());
		Assert.True(Time.timeScale < 0.001f);

		Play(run, "tap " + Tutorial + "SkipDialog/NoButton\nwait 1");
		Assert.DoesNotContain("SkipDialog", run.Show());
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(TutorialSeen);
		// The step goes on where it was.
		DragAndServe(run, "Customer001", "BrochureStation_Version1");
		WaitForStep(run, "Step04_dragCustomer01ToStation02");

		Play(run, "tap " + Skip + "\nwait 1\ntap " + Tutorial + "SkipDialog/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.InGame, GameRun.CurrentScreen);
		Assert.True(TutorialSeen);
		Assert.False(UIManager.instance.blockInput);
	}

	[Fact]
	public void FromTheHelpPagesTheTutorialsEndAndItsSkipLeadToTheFrontend()
	{
		GameRun run = StartTutorialFromHelp();
		Assert.Equal(ScreenManager.ScreenType.InGameTutorial, GameRun.CurrentScreen);
		ServeTheFirstCustomer(run);
		ServeTheSecondCustomerAndTakeThePay(run);
		Play(run, "tap " + Tutorial + "EndDialog/ContinueButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
		Assert.True(TutorialSeen);
		// The frontend takes input at once.
		Play(run, "tap FrontendRoot/TitleScreen/HowToPlayButton\nwait 1.5");
		Assert.Equal(ScreenManager.ScreenType.HowToPlay, GameRun.CurrentScreen);

		run = StartTutorialFromHelp();
		Play(run, "tap " + Tutorial + "StartDialog/ContinueButton\nwait 1\ntap " + Skip + "\nwait 1\ntap " + Tutorial + "SkipDialog/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
		Assert.True(TutorialSeen);
		Play(run, "tap FrontendRoot/TitleScreen/HowToPlayButton\nwait 1.5");
		Assert.Equal(ScreenManager.ScreenType.HowToPlay, GameRun.CurrentScreen);
	}

	[Fact]
	public void ADropOnAnotherDeskThanTheStepsIsRefusedAndTheStepAsksAgain()
	{
		GameRun run = StartTutorial();
		ServeTheFirstCustomer(run);
		Customer second = CharacterManager.ActiveCustomers[1];

		// The other flight desk would serve the customer on a working day.
		Play(run, "drag " + Customers + "Customer002 " + Desks + "DestinationStation_Version1\nwait 1");
		Assert.Equal(Station.StationType.Waiting, second.CurrentStation.Type);
		Assert.Contains("text " + Tutorial + "Step08_dragCustomer02ToStation01/InfoWindow/Label", run.Show());
		Assert.DoesNotContain("Step09", run.Show());

		// Dragged to its desk, the customer is served there.
		DragAndServe(run, "Customer002", "DestinationStation_Version2");
		Assert.Equal("DestinationStation_Version2", second.CurrentStation.name);
	}

	[Fact]
	public void PlayOpensTheTutorialOnlyAtTheFirstAgency()
	{
		StartTutorial(Global.LocationType.Location2);
		Assert.Equal(ScreenManager.ScreenType.InGame, GameRun.CurrentScreen);
		Assert.False(TutorialSeen);
	}
}
