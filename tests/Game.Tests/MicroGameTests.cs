/*
 * Plays each career micro-game end to end through the scripted host, reading the results straight
 * from the game's global managers and scene objects. StartDay prepares the profile and the day.
 * Serve waits for a seated customer, rewrites what it wants and drags it to the desk, which opens
 * the game. StepTo taps an arrow until the portrait shows the wanted face, and Confirm ends the
 * game. Serve leaves the customer at 3 hearts, so a liked choice is checked as 4, a disliked one
 * as 2 and a neutral one as 3. The last test plays a whole second day through PlayOpenGame instead
 * of Serve.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The career micro-games, played through the host in a working day: the first customer is asked
/// for the game's service at its seat (from the second day customers ask for them of their own accord),
/// dragged to the desk that offers it and served by the clerk; the game opens, the player reads the
/// customer's face, confirms, and the result lands on the customer.
/// </summary>
public class MicroGameTests
{
	/// <summary>
	/// Desk names passed to Serve are appended to this prefix for both the drag target and the
	/// click.
	/// </summary>
	private const string Desks = "StageRoot/Stations/";
	private const string Passport = "InGameRoot/MicroGamePassport/";
	/// <summary>
	/// The focus handle that the passport tests drag either onto the sweet spot or somewhere else.
	/// </summary>
	private const string FocusButton = Passport + "Camera/CameraFocusArrow/CameraFocusButton";

	/// <summary>
	/// A working day at the first agency on the given day (stage), with every tutorial seen but the one named.
	/// </summary>
	private static GameRun StartDay(int stage = 0, Global.TutorialType unseenTutorial = Global.TutorialType.Num)
	{
		// The default unseenTutorial of Num matches no tutorial the loop visits, because the loop
		// stops before Num, so every tutorial counts as seen.
		return WorkingDayTests.StartDay(profile =>
		{
			for (Global.TutorialType tutorial = 0; tutorial < Global.TutorialType.Num; ++tutorial)
			{
				profile.SetHasSeenTutorial(tutorial, tutorial != unseenTutorial);
			}
			// Stage 0 is the first day, when customers must be asked for a service; stage 1 is the
			// day from which they ask on their own.
			profile.SetLocationStageNumber(Global.LocationType.Location1, stage);
		});
	}

	/// <summary>
	/// The first customer, once seated, wants the service: dragged to the desk and served, it opens the game.
	/// </summary>
	private static Customer Serve(GameRun run, ServicesManager.ServiceType service, string desk)
	{
		// Polls every half second, at most 60 times (30 seconds of game time), until the first
		// active customer has taken a station.
		for (int i = 0; CharacterManager.NumActiveCustomers == 0 || CharacterManager.ActiveCustomers[0].CurrentStation == null; ++i)
		{
			Assert.True(i < 60, "no customer sat down");
			run.Do("wait 0.5");
		}
		Customer customer = CharacterManager.ActiveCustomers[0];
		// Clearing first makes the requested service the customer's only wish, whatever it arrived
		// with.
		customer.ClearDesiredServices();
		customer.AddDesiredService(service);
		// One script with three commands: drag the customer onto the desk, click the desk so the
		// clerk serves, then wait 2 seconds for the game to open.
		run.Do("drag StageRoot/CharacterManager/" + customer.name + " " + Desks + desk + "\nclick " + Desks + desk + "\nwait 2");
		// Serving leaves 3 hearts, the baseline that the win and loss checks in the tests count
		// from.
		Assert.Equal(3, customer.PatienceController.HeartsRemaining);
		return customer;
	}

	/// <summary>
	/// The face the customer makes at the game's current choice.
	/// </summary>
	private static Customer.EmotionType Face(GameRun run, string game)
	{
		// The expression sprite's current frame index is cast straight to an EmotionType, so frame
		// numbers and emotion values must line up.
		return (Customer.EmotionType)run.Find("InGameRoot/" + game).GetComponentInChildren<MicroGamePortrait>().m_expressionSprite.CurrentFrame;
	}

	/// <summary>
	/// Taps the arrow until the customer shows the emotion.
	/// </summary>
	private static void StepTo(GameRun run, string game, string arrow, Customer.EmotionType emotion)
	{
		// A matching face alone is not enough: the confirm button must also be shown, and the date
		// and hotel games hide it until a first choice is made. The loop gives up after 12 taps.
		for (int i = 0; Face(run, game) != emotion || !run.Find("InGameRoot/" + game + "/ConfirmButton").active; ++i)
		{
			Assert.True(i < 12, "no choice made the customer " + emotion);
			run.Do("tap InGameRoot/" + game + "/" + arrow);
		}
	}

	/// <summary>
	/// Confirms and returns the header that tells the result, then waits for the game to close.
	/// </summary>
	private static string Confirm(GameRun run, string game)
	{
		// The header is read right after the tap and before the wait, because by the end of the
		// wait the game has closed.
		string header = run.Do("tap InGameRoot/" + game + "/ConfirmButton").Find("InGameRoot/" + game + "/HeaderLabel").GetComponent<BMTextMesh>().Text;
		run.Do("wait 2.5");
		Assert.False(run.Find("InGameRoot/" + game).active);
		Assert.False(UIManager.instance.blockInput);
		return header;
	}

	/// <summary>
	/// Current frame of the camera portrait; the tests treat 0 as a sharp photo and any other frame
	/// as blurred.
	/// </summary>
	private static int PhotoBlur(GameRun run)
	{
		return run.Find(Passport + "Camera").GetComponentInChildren<MicroGamePhotographPortrait>().m_portrait1.CurrentFrame;
	}

	[Fact]
	public void TheFlightTutorialLeadsToALikedDestinationWhichBooksThePassengerAndWinsAHeart()
	{
		// Only the flight tutorial is left unseen, so it is the one that plays.
		GameRun run = StartDay(0, Global.TutorialType.MicroGameFlight);
		Customer customer = Serve(run, ServicesManager.ServiceType.Flight, "DestinationStation_Version1");
		Assert.Contains("Use the arrows to turn the globe.", run.Show());

		// The tutorial keeps the arrows until a liked destination comes up, then only confirm is left.
		for (int i = 0; run.Find("InGameRoot/MicroGameFlight/RightButton").active; ++i)
		{
			// At most 12 right taps while the tutorial keeps the arrow shown.
			Assert.True(i < 12);
			run.Do("tap InGameRoot/MicroGameFlight/RightButton");
		}
		Assert.Equal(Customer.EmotionType.Like, Face(run, "MicroGameFlight"));
		Assert.Contains("Your customer loves this one!", run.Show());
		// The destination name is kept so it can be matched against the tally's text keys below.
		string destination = run.Find("InGameRoot/MicroGameFlight/HeaderLabel").GetComponent<BMTextMesh>().Text;

		Confirm(run, "MicroGameFlight");
		// A liked destination raises the hearts from 3 to 4, and finishing marks the tutorial as
		// seen.
		Assert.Equal(4, customer.PatienceController.HeartsRemaining);
		Assert.True(ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameFlight));
		InGameFlightDestinationTallyScreen tally = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot.m_inGameFlightDestinationTallyScreen;
		foreach (Global.FlightDestinationType flight in Global.GetAvailableFlightDestinationTypeArray())
		{
			// Destination value 0 maps to key STR_DESTINATION_01, value 1 to STR_DESTINATION_02,
			// and so on. Only the destination whose text equals the booked header may have one
			// passenger; every other must have none.
			bool booked = TextManager.Instance.GetText("STR_DESTINATION_" + ((int)flight + 1).ToString("D2")) == destination;
			Assert.Equal(booked ? 1 : 0, tally.GetNumPassengersOnFlightDestination(flight));
		}
		// The service is only recorded as had some time after the game closes, hence the extra
		// wait.
		run.Do("wait 3");
		Assert.True(customer.AlreadyHadService(ServicesManager.ServiceType.Flight));
	}

	[Fact]
	public void AMealTheCustomerDislikesCostsAHeart()
	{
		GameRun run = StartDay();
		Customer customer = Serve(run, ServicesManager.ServiceType.FlightMeal, "DestinationStation_Version1");
		// A disliked meal gives "Yuck!" and costs a heart, 3 down to 2.
		StepTo(run, "MicroGameFlightMeal", "LeftButton", Customer.EmotionType.Dislike);
		Assert.Equal("Yuck!", Confirm(run, "MicroGameFlightMeal"));
		Assert.Equal(2, customer.PatienceController.HeartsRemaining);
	}

	[Fact]
	public void ALikedHotelRoomWinsAHeart()
	{
		GameRun run = StartDay();
		Customer customer = Serve(run, ServicesManager.ServiceType.Hotel, "HotelStation_Version1");
		// The hotel steps with its up arrow, not a right arrow.
		StepTo(run, "MicroGameHotel", "UpArrowButton", Customer.EmotionType.Like);
		Assert.Equal("A perfect room!", Confirm(run, "MicroGameHotel"));
		Assert.Equal(4, customer.PatienceController.HeartsRemaining);
	}

	[Fact]
	public void APassportPhotoTakenInFocusWinsAHeart()
	{
		GameRun run = StartDay();
		Customer customer = Serve(run, ServicesManager.ServiceType.Passport, "PlanningStation_Version1");
		// Dragging the curtain handle all the way onto the portrait opens the camera.
		run.Do("drag " + Passport + "CurtainGesture/Button " + Passport + "MicroGamePortrait(Clone)\nwait 2");
		Assert.Contains("text " + Passport + "HeaderLabel: Focus the camera", run.Show());

		// Dragging the focus arrow onto the sweet spot, until the photo is sharp.
		for (int i = 0; PhotoBlur(run) != 0; ++i)
		{
			// At most 5 drags to bring the blur frame to 0.
			Assert.True(i < 5, "the photo stays blurred");
			run.Do("drag " + FocusButton + " " + Passport + "Camera/CameraFocusSweetSpot");
		}
		Assert.Equal("A sharp passport photo!", Confirm(run, "MicroGamePassport"));
		Assert.Equal(4, customer.PatienceController.HeartsRemaining);
	}

	[Fact]
	public void TheDateTutorialShowsOnceAndABookedDateTurnsTheCalendarToTheNextMonth()
	{
		GameRun run = StartDay(0, Global.TutorialType.MicroGameDate);
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		// Starting the calendar at its last value, 11, shows that a booking wraps it round to 0.
		profile.m_microGameDateCalender = 11;
		Customer customer = Serve(run, ServicesManager.ServiceType.Date, "PlanningStation_Version1");
		Assert.Contains("text InGameRoot/MicroGameDate/TutorialRoot/TutorialInfoPanel1/Label: Use the arrows to pick a date", run.Show());
		Assert.Equal(11, run.Find("InGameRoot/MicroGameDate/CalendarSprite").GetComponent<PackedSprite>().CurrentFrame);

		StepTo(run, "MicroGameDate", "RightButton", Customer.EmotionType.Like);
		Assert.Equal("Perfect timing!", Confirm(run, "MicroGameDate"));
		Assert.Equal(4, customer.PatienceController.HeartsRemaining);
		Assert.Equal(0, profile.m_microGameDateCalender);
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.MicroGameDate));
	}

	[Fact]
	public void AnActivityTheCustomerFindsNeutralLeavesTheHeartsAsTheyWere()
	{
		GameRun run = StartDay();
		Customer customer = Serve(run, ServicesManager.ServiceType.Activities, "HotelStation_Version1");
		// A single right tap lands on Snorkelling; StepTo then carries on to the first neutral
		// choice, which leaves the hearts at 3.
		run.Do("tap InGameRoot/MicroGameActivities/RightButton");
		Assert.Contains("text InGameRoot/MicroGameActivities/HeaderLabel: Snorkelling", run.Show());
		StepTo(run, "MicroGameActivities", "RightButton", Customer.EmotionType.Neutral);
		Assert.Equal("Sounds all right.", Confirm(run, "MicroGameActivities"));
		Assert.Equal(3, customer.PatienceController.HeartsRemaining);
		run.Do("wait 3");
		Assert.True(customer.AlreadyHadService(ServicesManager.ServiceType.Activities));
	}

	[Fact]
	public void TheArrowsWrapRoundTheDatesOneLikedOneDislikedWhileTheServiceAndThePatienceWait()
	{
		GameRun run = StartDay();
		Customer customer = Serve(run, ServicesManager.ServiceType.Date, "PlanningStation_Version1");
		const string Calendar = "InGameRoot/MicroGameDate/CalendarSprite/";
		// Before any tap no date is marked and there is nothing to confirm.
		Assert.False(run.Find("InGameRoot/MicroGameDate/ConfirmButton").active);
		Assert.False(run.Find(Calendar + "DateMarker1").active);

		// Left from no choice wraps to the last date, marker 5; the five right taps that follow go
		// to marker 1, then 2, up to 5, with exactly one marker shown each time.
		run.Do("tap InGameRoot/MicroGameDate/LeftButton");
		Assert.True(run.Find(Calendar + "DateMarker5").active);
		Assert.True(run.Find("InGameRoot/MicroGameDate/ConfirmButton").active);
		// Counts the five faces by EmotionType value. The expected {1, 3, 1} means one date for
		// each of the first and third values and three for the middle one.
		int[] faces = new int[(int)Customer.EmotionType.Num];
		for (int date = 1; date <= 5; ++date)
		{
			run.Do("tap InGameRoot/MicroGameDate/RightButton");
			for (int marker = 1; marker <= 5; ++marker)
			{
				Assert.Equal(marker == date, run.Find(Calendar + "DateMarker" + marker).active);
			}
			faces[(int)Face(run, "MicroGameDate")]++;
		}
		Assert.Equal(new[] { 1, 3, 1 }, faces);

		// Thirty seconds with the game open cost no heart and record no service.
		run.Do("wait 30");
		Assert.Equal(3, customer.PatienceController.HeartsRemaining);
		Assert.False(customer.AlreadyHadService(ServicesManager.ServiceType.Date));
		StepTo(run, "MicroGameDate", "LeftButton", Customer.EmotionType.Dislike);
		Assert.Equal("That date is no good!", Confirm(run, "MicroGameDate"));
		Assert.Equal(2, customer.PatienceController.HeartsRemaining);
		run.Do("wait 3");
		Assert.True(customer.AlreadyHadService(ServicesManager.ServiceType.Date));
	}

	[Fact]
	public void TheHotelOpensOnNoRoomAndItsArrowsStopAtTheFirstAndTheLastRoom()
	{
		GameRun run = StartDay();
		Serve(run, ServicesManager.ServiceType.Hotel, "HotelStation_Version1");
		const string Hotel = "InGameRoot/MicroGameHotel/";
		// The hotel opens with no room chosen: confirm and the down arrow are both hidden.
		Assert.False(run.Find(Hotel + "ConfirmButton").active);
		Assert.False(run.Find(Hotel + "DownArrowButton").active);
		SpinControl spin = run.Find(Hotel + "SpinControl1").GetComponent<SpinControl>();

		// The first up tap jumps to index 4. Up taps then count the index down, so four more reach
		// 0, where up hides. Down from 0 goes to 1 and shows both arrows again. The waits let the
		// spin settle.
		run.Do("tap " + Hotel + "UpArrowButton\nwait 1");
		Assert.Equal(4, spin.CurrentItemIndex);
		Assert.True(run.Find(Hotel + "ConfirmButton").active);
		Assert.False(run.Find(Hotel + "DownArrowButton").active);
		for (int i = 0; i < 4; ++i)
		{
			run.Do("tap " + Hotel + "UpArrowButton\nwait 0.5");
		}
		Assert.Equal(0, spin.CurrentItemIndex);
		Assert.False(run.Find(Hotel + "UpArrowButton").active);
		run.Do("tap " + Hotel + "DownArrowButton\nwait 1");
		Assert.Equal(1, spin.CurrentItemIndex);
		Assert.True(run.Find(Hotel + "UpArrowButton").active);
		Assert.True(run.Find(Hotel + "DownArrowButton").active);
	}

	[Fact]
	public void TheCameraComesOnlyForACurtainDraggedAllTheWayAndAPhotoOutOfFocusCostsAHeart()
	{
		GameRun run = StartDay();
		Customer customer = Serve(run, ServicesManager.ServiceType.Passport, "PlanningStation_Version1");
		// Dropping the handle on the curtain gesture itself is not a full drag: the camera stays
		// off and the header still asks to open the booth.
		run.Do("drag " + Passport + "CurtainGesture/Button " + Passport + "CurtainGesture\nwait 2");
		Assert.False(run.Find(Passport + "Camera").active);
		Assert.Contains("text " + Passport + "HeaderLabel: Open the photo booth", run.Show());

		run.Do("drag " + Passport + "CurtainGesture/Button " + Passport + "MicroGamePortrait(Clone)\nwait 2");
		Assert.True(run.Find(FocusButton).active);
		Assert.False(run.Find(Passport + "ConfirmButton").active);
		// Dropping the focus handle on the portrait instead of the sweet spot leaves the photo
		// blurred, so the game reports a blurry photo and the hearts fall to 2.
		run.Do("drag " + FocusButton + " " + Passport + "MicroGamePortrait(Clone)");
		Assert.NotEqual(0, PhotoBlur(run));
		Assert.Equal("A blurry photo!", Confirm(run, "MicroGamePassport"));
		Assert.Equal(2, customer.PatienceController.HeartsRemaining);
	}

	/// <summary>
	/// Plays the open micro-game, if any, with its first choice; returns its name.
	/// </summary>
	private static string PlayOpenGame(GameRun run)
	{
		// Games are checked in this fixed order, and only the first one that is open gets played.
		foreach (string game in new[] { "Flight", "FlightMeal", "Date", "Activities", "Hotel", "Passport" })
		{
			string path = "InGameRoot/MicroGame" + game + "/";
			// The header must be shown as well as the game root before the game counts as
			// playable.
			if (run.Find(path).active && run.Find(path + "HeaderLabel").active)
			{
				if (game == "Passport")
				{
					// The passport needs the curtain opened and the camera focused before it can
					// be confirmed.
					run.Do("drag " + path + "CurtainGesture/Button " + path + "MicroGamePortrait(Clone)\nwait 2\ndrag " + FocusButton + " " + path + "Camera/CameraFocusSweetSpot");
				}
				// The hotel steps up and every other game steps right. One step is confirmed
				// whatever face it brings, so the outcome on the hearts is never checked here.
				run.Do("tap " + path + (game == "Hotel" ? "UpArrowButton" : "RightButton") + "\nwait 0.5\ntap " + path + "ConfirmButton\nwait 2");
				return game;
			}
		}
		return null;
	}

	[Fact]
	public void FromTheSecondDayTheCustomersOwnChainsLeadThroughTheMicroGames()
	{
		// Second day: customers ask for services themselves, so Serve is not used.
		GameRun run = StartDay(1);
		System.Collections.Generic.List<string> games = new System.Collections.Generic.List<string>();
		// Up to 600 half-second rounds, ending once the tally screen shows. Each round plays any
		// open game and then moves the customers on.
		for (int i = 0; i < 600 && !run.Find("InGameRoot/InGameTallyScreen").active; ++i)
		{
			string game = PlayOpenGame(run);
			if (game != null)
			{
				games.Add(game);
			}
			WorkingDayTests.MoveCustomersOn(run);
			run.Do("wait 0.5");
		}
		// Every chain books a flight; the day's three customers asked for other games' services too.
		Assert.Equal(3, games.FindAll(game => game == "Flight").Count);
		// At least one game other than the flight was played during the day.
		Assert.Contains(games, game => game != "Flight");
		// All three of the day's customers count as served.
		Assert.Equal(3, ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot.m_inGameTopInterfaceBar.CustomersServed);
	}
}
