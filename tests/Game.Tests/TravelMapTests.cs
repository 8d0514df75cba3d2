/*
 * Checks the travel map's globe, seating card and play button for each destination. It reaches the
 * map from an agency's world map, with flights booked into the profile first. The header and
 * flight status panels come in pairs that take turns as the globe turns. InView picks the one not
 * parked at its hidden height, and AssertDestination reads the shown destination's name, lit seats
 * and plane-full stamp from it.
 */
using UnityEngine;
using Xunit;

public class TravelMapTests
{
	private const string Interface = "TravelMapRoot/TravelMapInterfaceScreen/";

	/// <summary>
	/// From the agency's world map, with the passengers booked per destination, to the travel map.
	/// </summary>
	private static GameRun TravelMap(Global.LocationType location, params (Global.FlightDestinationType, int)[] flights)
	{
		// Each pair becomes a FlightData with that many passengers under the location, before the
		// world map opens; the travel tap then waits two seconds for the map.
		return AcrossScreensTests.WorldMap(location, profile =>
		{
			foreach ((Global.FlightDestinationType destination, int passengers) in flights)
			{
				profile.AddFlightData(location, destination, new ProfileManager.PlayerProfile.FlightData { m_numPassengers = passengers });
			}
		}).Do("tap WorldMapRoot/WorldMapLogBook/Travel/TravelButton\nwait 2");
	}

	/// <summary>
	/// Of two panels that take turns, the one in view: the other has slid out to its hidden height.
	/// </summary>
	private static GameObject InView(GameRun run, string panels, float hiddenY)
	{
		GameObject panel = run.Find(panels + "1");
		// If panel 1 sits at the hidden height, within float tolerance, panel 2 is in view;
		// otherwise panel 1 is.
		return Mathf.Approximately(panel.transform.localPosition.y, hiddenY) ? run.Find(panels + "2") : panel;
	}

	private static FlightSeatingPlan Card(GameRun run)
	{
		return InView(run, Interface + "FlightStatusPanel", -300.0f).GetComponentInChildren<FlightSeatingPlan>();
	}

	private static int FullSeats(FlightSeatingPlan card)
	{
		int full = 0;
		foreach (PackedSprite seat in card.m_seatSprites)
		{
			// A seat counts only if its sprite is active and on frame 1, so seats past the plane's
			// size never count.
			full += seat.gameObject.active && seat.CurrentFrame == 1 ? 1 : 0;
		}
		return full;
	}

	/// <summary>
	/// The globe faces the destination and shows its postcard; header and seating card name it; play
	/// and the plane-full stamp show only for a full plane.
	/// </summary>
	private static void AssertDestination(GameRun run, Global.FlightDestinationType destination, int fullSeats, bool full)
	{
		TravelMapDestinationPointer pointer = run.Find("TravelMapBackgroundRoot/TravelMapGlobe/" + destination).GetComponent<TravelMapDestinationPointer>();
		// Facing is judged by the globe, the pointer's parent, having turned to the pointer's
		// angle.
		Assert.Equal(Quaternion.Euler(pointer.m_globalAngle), pointer.transform.parent.rotation);
		// Postcard frames follow the destination's enum value.
		Assert.Equal((int)destination, pointer.m_postCardSprite.CurrentFrame);

		string name = Global.GetFlightDestinationNameString(destination);
		Assert.Equal(name, InView(run, "TravelMapRoot/TravelMapTopInterfaceBar/HeaderPanel", 60.0f).GetComponentInChildren<BMTextMesh>().Text);
		FlightSeatingPlan card = Card(run);
		Assert.Equal(name, card.m_destinationNameLabel.Text);
		Assert.Equal(fullSeats, FullSeats(card));
		Assert.Equal(full, card.m_planeFullObject.active);
		Assert.Equal(full, run.Show().Contains("control " + Interface + "PlayButton"));
	}

	[Fact]
	public void ArrowsTurnTheGlobeAndPlayFliesAFullPlane()
	{
		GameRun run = TravelMap(Global.LocationType.Location1, (Global.FlightDestinationType.MayanRiviera, 3), (Global.FlightDestinationType.NewYork, 8));
		// NewYork, with 8 booked, shows first, ahead of MayanRiviera with 3, and 8 passengers fill
		// a plane at Location1.
		AssertDestination(run, Global.FlightDestinationType.NewYork, 8, true);

		run.Do("tap " + Interface + "RightArrowButton\nwait 1.5");
		AssertDestination(run, Global.FlightDestinationType.MayanRiviera, 3, false);

		run.Do("tap " + Interface + "LeftArrowButton\nwait 1.5\ntap " + Interface + "PlayButton\nwait 0.2");
		Assert.Equal(Global.FlightDestinationType.NewYork, Game.CurrentFlightDestination);
		// Flying to NewYork sets the destination type to Food.
		Assert.Equal(Global.DestinationType.Food, Game.CurrentDestination);
		run.Do("wait 1");
		Assert.Equal(ScreenManager.ScreenType.Destination, GameRun.CurrentScreen);
	}

	[Fact]
	public void WithoutBookingsTheGlobeStartsAtTheFirstDestination()
	{
		GameRun run = TravelMap(Global.LocationType.Location1);
		// With no bookings the first destination shows no seats filled and cannot be played.
		AssertDestination(run, Global.FlightDestinationType.MayanRiviera, 0, false);
	}

	[Fact]
	public void AtTheSecondAgencyAPlaneHasTenSeats()
	{
		GameRun run = TravelMap(Global.LocationType.Location2, (Global.FlightDestinationType.Hawaii, 8));
		AssertDestination(run, Global.FlightDestinationType.Hawaii, 8, false);
		// Ten seat sprites are active here, so 8 passengers leave the plane two short of full.
		Assert.Equal(10, System.Array.FindAll(Card(run).m_seatSprites, seat => seat.gameObject.active).Length);
	}

	[Fact]
	public void BackReturnsToTheWorldMap()
	{
		TravelMap(Global.LocationType.Location1).Do("tap " + Interface + "BackButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
	}
}
