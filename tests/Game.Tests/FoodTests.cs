using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Destinations;

/// <summary>
/// A day at the food destination and its end, flown to from the travel map with a full
/// plane to New York.
/// </summary>
public class FoodTests
{
	private const string Stations = "StageRoot/Stations/";
	private const string Diners = "StageRoot/CharacterManager/";
	private const string Barista = "DestinationTypeRoot/MicroGameBarista/";
	// The dishes on the pass, spot by spot.
	private static readonly FoodPlateStation.FoodType[] Pass = { FoodPlateStation.FoodType.CheeseCake, FoodPlateStation.FoodType.Steak, FoodPlateStation.FoodType.Soup, FoodPlateStation.FoodType.Salad };

	/// <summary>
	/// From the world map (every tutorial seen but those the setup clears) through the travel map to
	/// the restaurant.
	/// </summary>
	private static GameRun Food(Action<ProfileManager.PlayerProfile> setup = null)
	{
		return FlyTo(Global.FlightDestinationType.NewYork, setup);
	}

	private static GameModeDestinationFood Mode()
	{
		return (GameModeDestinationFood)ScreenManager.Instance.CurrentScreen.GameMode;
	}

	private static bool Asks(Customer diner)
	{
		return diner.WaitingForServiceAtStation && diner.CurrentStation != null;
	}

	private static SatisfactionController Meter(Customer diner)
	{
		return ((FoodTableStation)diner.CurrentStation).SatisfactionController;
	}

	/// <summary>
	/// The dish the diner's balloon shows.
	/// </summary>
	private static FoodPlateStation.FoodType Wanted(Customer diner)
	{
		string balloon = diner.BalloonController.m_balloonSprite.GetCurAnim().name;
		return Enum.GetValues<FoodPlateStation.FoodType>().First(dish => balloon == "request_foodplate_" + dish.ToString().ToLowerInvariant());
	}

	private static bool Holding(FoodPlateStation.FoodType dish)
	{
		return Carried().Exists(item => item.GetComponent<FoodPlateStation>().FoodPlateType == dish);
	}

	private static FoodPlateStation OnPass(GameRun run, FoodPlateStation.FoodType dish)
	{
		return run.Find(Stations + "FoodMaker/FoodSpot" + (Array.IndexOf(Pass, dish) + 1) + "/FoodPlate(Clone)").GetComponent<FoodPlateStation>();
	}

	private static void Dump(GameRun run)
	{
		run.Do("click " + Stations + "Garbage");
		WaitFor(run, () => Carried().Count == 0, 15.0f, "to dump");
	}

	/// <summary>
	/// A stroke across the grinder, one down the steam wand; the clerk takes the coffee.
	/// </summary>
	private static void MakeCoffee(GameRun run)
	{
		run.Do("click " + Stations + "Barista");
		foreach (string gesture in new[] { Barista + "GestureControl1/", Barista + "GestureControl2/" })
		{
			WaitFor(run, () => run.Find(gesture + "Button").active, 15.0f);
			run.Do("drag " + gesture + "Button " + gesture + "End");
		}
		WaitFor(run, () => !run.Find(Barista.TrimEnd('/')).active, 10.0f);
		run.Do("wait 0.5");
	}

	/// <summary>
	/// Takes the dish from the pass, or makes the coffee, unless it is carried already.
	/// </summary>
	private static void Fetch(GameRun run, FoodPlateStation.FoodType dish)
	{
		if (Holding(dish))
		{
			return;
		}
		if (Carried().Count >= 2)
		{
			Dump(run);
		}
		if (dish == FoodPlateStation.FoodType.Coffee)
		{
			MakeCoffee(run);
		}
		else
		{
			run.Do("click " + Stations + "FoodMaker/FoodSpot" + (Array.IndexOf(Pass, dish) + 1) + "/FoodPlate(Clone)");
		}
		WaitFor(run, () => Holding(dish), 20.0f, "to carry " + dish);
	}

	/// <summary>
	/// Grants the diner's wish as a player would: the menu with empty hands, the dish its balloon
	/// shows. Gives the table's satisfaction in the frame before the wish was granted.
	/// </summary>
	private static ServicesManager.ServiceType Serve(GameRun run, Customer diner, out float before)
	{
		ServicesManager.ServiceType wish = diner.DesiredService;
		SatisfactionController meter = Meter(diner);
		if (wish == ServicesManager.ServiceType.Food)
		{
			Fetch(run, Wanted(diner));
		}
		else if (Carried().Count > 0)
		{
			Dump(run);
		}
		run.Do("click " + Diners + diner.name);
		before = meter.Satisfaction;
		for (float waited = 0.0f; diner.DesiredService == wish && diner.CurrentStation != null; waited += Host.FrameTime)
		{
			Assert.True(waited < 20.0f, "the wish " + wish + " was not granted");
			before = meter.Satisfaction;
			run.Do("wait 0.01");
		}
		return wish;
	}

	/// <summary>
	/// A service adds 0.1 (the game mode's boost) to the table's satisfaction of the frame before;
	/// within that frame it drains or fills by less than 0.001.
	/// </summary>
	private static void AssertRaisedByOneService(float before, Customer diner)
	{
		Assert.InRange(Meter(diner).Satisfaction, before + 0.099f, before + 0.101f);
	}

	/// <summary>
	/// Serves the other diners until one asks for what the condition wants.
	/// </summary>
	private static Customer WaitForWish(GameRun run, Func<Customer, bool> wanted)
	{
		for (float start = Time.time; Time.time < start + 200.0f; run.Do("wait 0.5"))
		{
			Customer diner = CharacterManager.ActiveCustomers.Find(d => Asks(d) && wanted(d));
			if (diner != null)
			{
				return diner;
			}
			diner = CharacterManager.ActiveCustomers.Find(Asks);
			if (diner != null)
			{
				Serve(run, diner, out _);
			}
		}
		throw new Exception("nobody asked for it");
	}

	private static bool AsksForDish(Customer diner, FoodPlateStation.FoodType dish)
	{
		return diner.DesiredService == ServicesManager.ServiceType.Food && Wanted(diner) == dish;
	}

	[Fact]
	public void OnTheFirstVisitTheTutorialsLeadToTheRestaurantWhereTheFirstMenuTakenEndsTheTakeOrderHint()
	{
		GameRun run = Food(profile =>
		{
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationGeneric, false);
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationFood, false);
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationFoodTakeOrder, false);
		});
		Assert.Equal(ScreenManager.ScreenType.Destination, GameRun.CurrentScreen);
		run.Do("tap " + Root + "GenericTutorialWindow/ContinueButton\nwait 1");
		Assert.DoesNotContain(Root + "GenericTutorialWindow/", run.Show());
		Assert.Contains("control " + Root + "FoodTutorialWindow/ContinueButton", run.Show());
		run.Do("tap " + Root + "FoodTutorialWindow/ContinueButton\nwait 1");
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationGeneric));
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationFood));

		// The clerk walks in, the day starts; the first diner to sit down shows the hint.
		WaitFor(run, () => Mode().GameStateController.CurrentState.Name == "InGame", 10.0f);
		Assert.False(run.Find("DestinationTypeRoot/TakeOrderTutorial").active);
		Customer diner = null;
		WaitFor(run, () => (diner = CharacterManager.ActiveCustomers.Find(Asks)) != null, 30.0f);
		Assert.True(run.Find("DestinationTypeRoot/TakeOrderTutorial").active);
		Assert.Equal(ServicesManager.ServiceType.Menu, diner.DesiredService);
		Assert.Equal("request_menu", diner.BalloonController.m_balloonSprite.GetCurAnim().name);

		Serve(run, diner, out float before);
		AssertRaisedByOneService(before, diner);
		Assert.False(run.Find("DestinationTypeRoot/TakeOrderTutorial").active);
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationFoodTakeOrder));
	}

	/// <summary>
	/// On Beginner nobody leaves unserved; each diner is sent to its table as it arrives.
	/// </summary>
	[Fact]
	public void DinersTakeATableOfTheirOwnUntilTwoTablesHoldOneDinerThenShareOne()
	{
		GameRun run = Food(Beginner);
		FoodTableStation[] tables = Enumerable.Range(1, 4).Select(i => run.Find(Stations + "FoodTable" + i).GetComponent<FoodTableStation>()).ToArray();
		string[] seatings = { "1", "1,1", "2,1", "2,1,1", "2,2,1", "2,2,1,1", "2,2,2,1", "2,2,2,2" };
		for (int spawned = 1; spawned <= seatings.Length; ++spawned)
		{
			WaitFor(run, () => CharacterManager.Instance.CustomerSpawnData.m_numSpawned >= spawned, 30.0f);
			int[] diners = tables.Select(table => table.NumReservations).Where(n => n > 0).OrderByDescending(n => n).ToArray();
			Assert.Equal(seatings[spawned - 1], string.Join(",", diners));
			run.Do("wait 0.1");
		}
		Assert.Equal(8, CharacterManager.NumActiveCustomers);
	}

	/// <summary>
	/// A diner asks for the menu, then for dishes: a wrong plate or a plate in hand for the menu changes
	/// nothing; the garbage takes all the clerk carries; the pass lays another of each dish taken.
	/// </summary>
	[Fact]
	public void ADinerTakesOnlyItsDishAndTheMenuFromEmptyHandsAndTheGarbageTakesWhatIsCarried()
	{
		GameRun run = Food(Beginner);
		Customer diner = null;
		WaitFor(run, () => (diner = CharacterManager.ActiveCustomers.Find(Asks)) != null, 30.0f);
		Assert.Equal(ServicesManager.ServiceType.Menu, diner.DesiredService);
		FoodPlateStation salad = OnPass(run, FoodPlateStation.FoodType.Salad);
		Fetch(run, FoodPlateStation.FoodType.Salad);
		Assert.Equal(FoodPlateStation.FoodType.Salad, OnPass(run, FoodPlateStation.FoodType.Salad).FoodPlateType);
		Assert.NotSame(salad, OnPass(run, FoodPlateStation.FoodType.Salad));
		float satisfaction = Meter(diner).Satisfaction;
		run.Do("click " + Diners + diner.name + "\nwait 8");
		Assert.True(Asks(diner));
		Assert.Equal(ServicesManager.ServiceType.Menu, diner.DesiredService);
		Assert.Equal(satisfaction, Meter(diner).Satisfaction);
		Assert.Equal(new List<GameObject> { salad.gameObject }, Carried());

		Dump(run);
		Assert.False(salad.gameObject.active);
		Serve(run, diner, out float before);
		AssertRaisedByOneService(before, diner);

		WaitFor(run, () => Asks(diner), 20.0f);
		FoodPlateStation.FoodType dish = Wanted(diner);
		FoodPlateStation.FoodType other = Pass.First(d => d != dish);
		Fetch(run, other);
		FoodPlateStation wrongPlate = Carried()[0].GetComponent<FoodPlateStation>();
		satisfaction = Meter(diner).Satisfaction;
		run.Do("click " + Diners + diner.name + "\nwait 8");
		Assert.True(Asks(diner));
		Assert.Equal(satisfaction, Meter(diner).Satisfaction);
		Assert.Equal(new List<GameObject> { wrongPlate.gameObject }, Carried());

		Serve(run, diner, out before);
		AssertRaisedByOneService(before, diner);
		Assert.Equal(new List<GameObject> { wrongPlate.gameObject }, Carried());
		Dump(run);
		Assert.Empty(Carried());
	}

	[Fact]
	public void TheBaristaGameMakesACoffeeInTwoStrokesForTheDinerWhoAskedForOne()
	{
		GameRun run = Food(Beginner);
		Customer diner = WaitForWish(run, d => AsksForDish(d, FoodPlateStation.FoodType.Coffee));
		Dump(run);
		run.Do("click " + Stations + "Barista");
		WaitFor(run, () => run.Find(Barista + "GestureControl1/Button").active, 15.0f);
		Assert.Contains("text " + Barista + "HeaderLabel: Grind the coffee", run.Show());
		Assert.False(run.Find(Barista + "GestureControl2/Button").active);
		run.Do("drag " + Barista + "GestureControl1/Button " + Barista + "GestureControl1/End");
		run.Do("wait 0.1");
		Assert.Contains("text " + Barista + "HeaderLabel: Steam the milk", run.Show());
		WaitFor(run, () => run.Find(Barista + "GestureControl2/Button").active, 15.0f);
		run.Do("drag " + Barista + "GestureControl2/Button " + Barista + "GestureControl2/End\nwait 0.1");
		Assert.Contains("text " + Barista + "HeaderLabel: One coffee!", run.Show());
		WaitFor(run, () => !run.Find(Barista.TrimEnd('/')).active, 10.0f);
		Assert.True(Holding(FoodPlateStation.FoodType.Coffee));

		run.Do("wait 0.5");
		Serve(run, diner, out float before);
		AssertRaisedByOneService(before, diner);
		Assert.Empty(Carried());
	}

	/// <summary>
	/// The cheesecake trophy of New York comes with the eighth cheesecake; coffees served one after
	/// another count up, and a menu or another dish starts the count again.
	/// </summary>
	[Fact]
	public void TheEighthCheesecakeUnlocksItsTrophyAndOnlyCoffeesInARowCount()
	{
		GameRun run = Food(Beginner);
		WaitFor(run, () => Mode().GameStateController.CurrentState.Name == "InGame", 10.0f);
		Mode().m_numCheeseCakesServed = 7;
		HashSet<string> seen = new HashSet<string>();
		while (seen.Count < 4 || Mode().m_numCheeseCakesServed < 8)
		{
			Customer diner = WaitForWish(run, d => true);
			FoodPlateStation.FoodType dish = diner.DesiredService == ServicesManager.ServiceType.Food ? Wanted(diner) : FoodPlateStation.FoodType.None;
			int coffees = Mode().m_numCoffeesServedInARow;
			int cheesecakes = Mode().m_numCheeseCakesServed;
			if (coffees == 0 && dish != FoodPlateStation.FoodType.Coffee)
			{
				Mode().m_numCoffeesServedInARow = coffees = 2;
			}
			Serve(run, diner, out _);
			Assert.Equal(dish == FoodPlateStation.FoodType.Coffee ? coffees + 1 : 0, Mode().m_numCoffeesServedInARow);
			Assert.Equal(dish == FoodPlateStation.FoodType.CheeseCake ? cheesecakes + 1 : cheesecakes, Mode().m_numCheeseCakesServed);
			Assert.Equal(Mode().m_numCheeseCakesServed >= 8, TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy06_Location01_NYCheeseCake));
			seen.Add(dish == FoodPlateStation.FoodType.Coffee || dish == FoodPlateStation.FoodType.CheeseCake || dish == FoodPlateStation.FoodType.None ? dish.ToString() : "other");
		}
	}

	/// <summary>
	/// On Beginner nothing drains: every diner served leaves once its table's meter is full, and
	/// counts as served.
	/// </summary>
	[Fact]
	public void AtTheDaysEndTheTallyCountsTheDinersAndTheWorldMapHasTheFlightEmptied()
	{
		GameRun run = Food(Beginner);
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		int satisfaction = profile.GetLocationData(Global.LocationType.Location1).m_satisfactionEarned;
		while (!run.Find(Root + "DestinationTallyScreen").active)
		{
			Customer diner = CharacterManager.ActiveCustomers.Find(Asks);
			if (diner != null)
			{
				Serve(run, diner, out _);
			}
			run.Do("wait 0.5");
			Assert.True(Time.time < 900.0f, "the day never ended");
		}
		AssertTheTallyBanksTheDay(run, profile, satisfaction, Global.FlightDestinationType.NewYork);
	}

	/// <summary>
	/// Nobody is served: a table's meter drains while its diners wait; when it runs out, each of them
	/// leaves and costs a life, until the trip fails.
	/// </summary>
	[Fact]
	public void DinersLeftWaitingEmptyTheirTablesMeterAndLeaveEachCostingALifeUntilTheTripFails()
	{
		GameRun run = Food();
		Customer diner = null;
		WaitFor(run, () => (diner = CharacterManager.ActiveCustomers.Find(Asks)) != null, 30.0f);
		FoodTableStation table = (FoodTableStation)diner.CurrentStation;
		float satisfaction = table.SatisfactionController.Satisfaction;
		run.Do("wait 1");
		Assert.True(table.SatisfactionController.Satisfaction < satisfaction);

		// The diners seated when the meter runs out all leave.
		List<Character> seated = null;
		WaitFor(run, () =>
		{
			if (table.SatisfactionController.Satisfaction > 0.0f)
			{
				seated = new List<Character>(table.CustomerOccupants);
			}
			return table.NumOccupants == 0;
		}, 60.0f);
		Assert.True(table.SatisfactionController.Satisfaction <= 0.0f);
		Assert.Equal(seated.Count, Bar().CustomersLost);
		Assert.Equal(3 - seated.Count, Bar().NumLivesRemaining);
		Assert.All(seated, lost => Assert.Equal("LeaveAgency", lost.BrainController.CurrentState.Name));

		AssertTheTripFails(run, 120.0f);
	}
}
