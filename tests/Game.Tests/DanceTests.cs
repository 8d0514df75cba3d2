using System;
using UnityEngine;
using Xunit;

public class DanceTests
{
	private static GameRun Dance(Action<ProfileManager.PlayerProfile> setup = null)
	{
		return AcrossScreensTests.WorldMap(Global.LocationType.Location1, profile =>
		{
			profile.SetServiceRank(Global.LocationType.Location1, RankManager.ServiceRank.Rank3);
			profile.SetHasSeenRankUpSequenceFor(Global.LocationType.Location1, RankManager.ServiceRank.Rank3, true);
			profile.AddFlightData(Global.LocationType.Location1, Global.FlightDestinationType.Galapagos, new ProfileManager.PlayerProfile.FlightData { m_numPassengers = 8 });
			setup?.Invoke(profile);
		}).Do("tap WorldMapRoot/WorldMapLogBook/Travel/TravelButton\nwait 2\ntap TravelMapRoot/TravelMapInterfaceScreen/PlayButton\nwait 2");
	}

	[Fact]
	public void Explore()
	{
		GameRun run = Dance();
		MicroGameDance game = run.Find("DestinationTypeRoot/MicroGameDance").GetComponent<MicroGameDance>();
		for (int i = 0; i < 90; ++i)
		{
			run.Do("wait 1");
			Console.WriteLine(Time.time + " " + ScreenManager.Instance.CurrentScreen.GameMode.GameStateController.CurrentState.Name + " customers " + CharacterManager.NumActiveCustomers + " actions " + game.NumActiveActions + " track " + game.m_timeLine.m_trackTime + " day " + DayManager.TimeRemainingFactor + " lives " + ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot.m_destinationTopInterfaceBar.NumLivesRemaining + " " + string.Join(",", CharacterManager.ActiveCustomers.ConvertAll(c => c.BrainController.CurrentState.Name + ":" + (c.CurrentStation != null) + ":" + ((GameModeDestinationDanceCustomer)c.GameModeCustomer).SatisfactionController.Satisfaction)));
		}
		Console.WriteLine(run.Show());
	}
}
