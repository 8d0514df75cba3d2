using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// What the destination days' tests (BeachTests, FoodTests, DanceTests, SightSeeingTests) share, used
/// with `using static Destinations;`: the flight there, the day's top bar and state, its tally and its
/// failure.
/// </summary>
internal static class Destinations
{
	public const string Root = "DestinationRoot/";

	/// <summary>
	/// From the world map of the first agency (every tutorial seen but those the setup clears), at the
	/// rank given (its rank-up seen) or else as a new profile has it, with a full plane to the
	/// destination, through the travel map to it.
	/// </summary>
	public static GameRun FlyTo(Global.FlightDestinationType destination, Action<ProfileManager.PlayerProfile> setup, RankManager.ServiceRank? rank = null)
	{
		return AcrossScreensTests.WorldMap(Global.LocationType.Location1, profile =>
		{
			if (rank != null)
			{
				profile.SetServiceRank(Global.LocationType.Location1, rank.Value);
				profile.SetHasSeenRankUpSequenceFor(Global.LocationType.Location1, rank.Value, true);
			}
			profile.AddFlightData(Global.LocationType.Location1, destination, new ProfileManager.PlayerProfile.FlightData { m_numPassengers = 8 });
			setup?.Invoke(profile);
		}).Do("tap WorldMapRoot/WorldMapLogBook/Travel/TravelButton\nwait 2\ntap TravelMapRoot/TravelMapInterfaceScreen/PlayButton\nwait 2");
	}

	public static void Beginner(ProfileManager.PlayerProfile profile)
	{
		profile.Difficulty = Global.DifficultyType.Beginner;
	}

	public static void WaitFor(GameRun run, Func<bool> condition, float seconds, string what = "")
	{
		for (float waited = 0.0f; !condition(); waited += 0.1f)
		{
			Assert.True(waited < seconds, "waited " + seconds + " s in vain " + what);
			run.Do("wait 0.1");
		}
	}

	/// <summary>
	/// The name of the game mode's state.
	/// </summary>
	public static string State()
	{
		return ScreenManager.Instance.CurrentScreen.GameMode.GameStateController.CurrentState.Name;
	}

	public static DestinationTopInterfaceBar Bar()
	{
		return ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot.m_destinationTopInterfaceBar;
	}

	public static List<GameObject> Carried()
	{
		return CharacterManager.Player.GetItemsBeingCarried();
	}

	public static bool HasWish(Customer guest)
	{
		return guest.WaitingForServiceAtStation || guest.WaitingToMoveToAnotherStation;
	}

	/// <summary>
	/// Every guest who came was served and none lost; gives how many came.
	/// </summary>
	public static int AssertEveryoneServed()
	{
		int guests = CharacterManager.Instance.CustomerSpawnData.m_numSpawned;
		Assert.Equal(guests, Bar().CustomersServed);
		Assert.Equal(0, Bar().CustomersLost);
		return guests;
	}

	/// <summary>
	/// Once the tally can be left, it counts the guests served; gives what the host shows.
	/// </summary>
	public static string AssertTallyShows(GameRun run, int served)
	{
		WaitFor(run, () => run.Find(Root + "DestinationTallyScreen/ContinueButton").active, 10.0f);
		string show = run.Show();
		Assert.Contains("text " + Root + "DestinationTallyScreen/CustomersServedLabel: " + served, show);
		return show;
	}

	/// <summary>
	/// At the end of a day where every guest was served: the tally counts them and none lost, the
	/// profile's satisfaction at the first agency has risen from `satisfaction` by one a guest, the
	/// flight to the destination is emptied, and continue leads to the world map.
	/// </summary>
	public static void AssertTheTallyBanksTheDay(GameRun run, ProfileManager.PlayerProfile profile, int satisfaction, Global.FlightDestinationType destination)
	{
		int guests = AssertEveryoneServed();
		string show = AssertTallyShows(run, guests);
		Assert.Contains("text " + Root + "DestinationTallyScreen/CustomersLostLabel: 0", show);
		Assert.Equal(satisfaction + guests, profile.GetLocationData(Global.LocationType.Location1).m_satisfactionEarned);
		Assert.Null(profile.GetFlightData(Global.LocationType.Location1, destination));

		run.Do("tap " + Root + "DestinationTallyScreen/ContinueButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
	}

	/// <summary>
	/// Within the seconds the trip fails, with every life lost and nobody served, and the failed
	/// screen offers to try again.
	/// </summary>
	public static void AssertTheTripFails(GameRun run, float seconds)
	{
		WaitFor(run, () => State() == "Failed", seconds);
		Assert.Equal(0, Bar().NumLivesRemaining);
		Assert.Equal(0, Bar().CustomersServed);
		run.Do("wait 1");
		Assert.Contains("control " + Root + "DestinationFailedScreen/YesButton", run.Show());
	}
}
