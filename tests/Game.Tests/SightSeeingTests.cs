using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Destinations;

/// <summary>
/// A day of sightseeing, flown to from the travel map with a full plane to the Niagara Falls:
/// visitors are moved to the viewfinders and photo spots, look around in the panorama game, have
/// their photo taken in the photograph game and get information from the clerk.
/// </summary>
public class SightSeeingTests
{
	private const string Stations = "StageRoot/Stations/";
	private const string Visitors = "StageRoot/CharacterManager/";
	private const string Photograph = "DestinationTypeRoot/MicroGamePhotograph/";
	private const string Panorama = "DestinationTypeRoot/MicroGameSightSeeing/";

	/// <summary>
	/// From the world map of the first agency at the rank that flies to the Niagara Falls (every
	/// tutorial seen but those the setup clears) through the travel map to the sights.
	/// </summary>
	private static GameRun SightSeeing(Action<ProfileManager.PlayerProfile> setup = null)
	{
		Visits.Clear();
		return FlyTo(Global.FlightDestinationType.NiagaraFalls, setup, RankManager.ServiceRank.Rank2);
	}

	/// <summary>
	/// What a visitor was given so far: the sights it looked at in the panorama, the viewfinder where
	/// it last did, whether it was informed. A visitor's object comes back from the pool as a new
	/// visitor with a new name.
	/// </summary>
	private class Visit
	{
		public int Sights;
		public Station LookedAroundAt;
		public bool Informed;
	}
	private static readonly Dictionary<string, Visit> Visits = new Dictionary<string, Visit>();

	private static float Satisfaction(Customer visitor)
	{
		return ((GameModeDestinationSightSeeingCustomer)visitor.GameModeCustomer).SatisfactionController.Satisfaction;
	}

	/// <summary>
	/// A visitor with a wish that can be granted now: at its spot, or with a free spot to move to.
	/// </summary>
	private static Customer NextWish()
	{
		// The least satisfied first, but not one about to leave.
		List<Customer> visitors = CharacterManager.ActiveCustomers.FindAll(v => HasWish(v) && v.BrainController.CurrentState.Name == "AtStation" && Satisfaction(v) > 0.2f && (v.WaitingForServiceAtStation || Array.Exists(StationManager.Stations, s => s.SatisfiesService(v.DesiredService) && s.CheckAvailability(v))));
		visitors.Sort((a, b) => Satisfaction(a).CompareTo(Satisfaction(b)));
		return visitors.Count > 0 ? visitors[0] : null;
	}

	/// <summary>
	/// Drags the focus arrow onto the sweet spot until the photo is sharp (the drag moves the focus a
	/// little less than the arrow's way), then presses the shutter.
	/// </summary>
	private static void TakePhoto(GameRun run)
	{
		WaitFor(run, () => run.Find(Photograph + "CameraFocusArrow/CameraFocusButton").active, 15.0f, "for the camera");
		run.Do("wait 0.1");
		// The first photo shows how it is played.
		Assert.Equal(!ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGamePhotograph), run.Find(Photograph + "TutorialRoot/TutorialInfoPanel1").active);
		PackedSprite photo = run.Find(Photograph + "MicroGamePhotographPortrait(Clone)/Portrait1").GetComponent<PackedSprite>();
		// The photo starts out of focus.
		Assert.True(photo.CurrentFrame >= 2);
		for (int drags = 0; !run.Find(Photograph + "ConfirmButton").active; ++drags)
		{
			Assert.True(drags < 5, "the photo never got sharp");
			Assert.NotEqual(0, photo.CurrentFrame);
			run.Do("drag " + Photograph + "CameraFocusArrow/CameraFocusButton " + Photograph + "CameraFocusSweetSpot");
		}
		Assert.Equal(0, photo.CurrentFrame);
		run.Do("tap " + Photograph + "ConfirmButton");
	}

	/// <summary>
	/// Holds the mouse down on the view, under the lens at its middle, and points at the sight, until
	/// the lens is sharp over it and the game ends.
	/// </summary>
	private static void LookAround(GameRun run)
	{
		WaitFor(run, () => run.Find(Panorama + "TargetSprite").active, 15.0f, "for the panorama");
		Assert.Equal(!ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameSightSeeing), run.Find(Panorama + "TutorialRoot/TutorialInfoPanel1").active);
		PackedSprite lens = run.Find(Panorama + "TargetSprite").GetComponent<PackedSprite>();
		Assert.Equal(0, lens.CurrentFrame);
		for (int drags = 0; lens.CurrentFrame < lens.GetCurAnim().GetFrameCount() - 1; ++drags)
		{
			Assert.True(drags < 10, "the sight was never found");
			run.Do("drag " + Panorama + "TargetSprite " + Panorama + "FindLocation");
		}
		Assert.InRange(run.Find(Panorama + "FindLocation").transform.localPosition.magnitude, 0.0f, 100.0f);
	}

	/// <summary>
	/// Grants the visitor's wish as a player would: dragged to a viewfinder or a photo spot, then
	/// clicked for information, the panorama or the photo. First checks that the visitor asks only
	/// what its spot and visit allow: a picture only at the viewfinder where it has just looked
	/// around; information once; the panorama at a viewfinder or photo spot only while it has seen
	/// fewer sights than the game mode allows. Gives the wish and the visitor's satisfaction in the
	/// frame before it was granted, or None if the visitor left unsatisfied meanwhile.
	/// </summary>
	private static ServicesManager.ServiceType Serve(GameRun run, Customer visitor, out float before)
	{
		ServicesManager.ServiceType wish = visitor.DesiredService;
		Station at = visitor.CurrentStation;
		if (!Visits.TryGetValue(visitor.name, out Visit visit))
		{
			Visits[visitor.name] = visit = new Visit();
		}
		Assert.True(wish != ServicesManager.ServiceType.Picture || at.Type != Station.StationType.Viewfinder || visit.LookedAroundAt == at);
		Assert.True(wish != ServicesManager.ServiceType.Info || !visit.Informed);
		Assert.True(wish != ServicesManager.ServiceType.Sightseeing || at.Type == Station.StationType.Waiting || visit.Sights < ((GameModeDestinationSightSeeing)ScreenManager.Instance.CurrentScreen.GameMode).m_maxSightsSeen);

		// The last micro-game's window has closed.
		WaitFor(run, () => !InterfaceManager.DoesWindowAlreadyHaveFocus, 5.0f);
		before = Satisfaction(visitor);
		if (visitor.WaitingToMoveToAnotherStation)
		{
			Station spot = Array.Find(StationManager.Stations, s => s.SatisfiesService(wish) && s.CheckAvailability(visitor));
			run.Do("drag " + Visitors + visitor.name + " " + Stations + spot.name);
			if (!WaitGranted(run, visitor, () => visitor.CurrentStation == spot, ref before))
			{
				return ServicesManager.ServiceType.None;
			}
			visit.LookedAroundAt = null;
			// At a viewfinder the sights are seen; at a photo spot the photo is still to be taken.
			if (visitor.DesiredService != wish)
			{
				return wish;
			}
		}
		run.Do("click " + Visitors + visitor.name);
		if (wish == ServicesManager.ServiceType.Picture)
		{
			TakePhoto(run);
		}
		else if (wish == ServicesManager.ServiceType.Sightseeing)
		{
			LookAround(run);
			visit.Sights++;
			visit.LookedAroundAt = visitor.CurrentStation;
		}
		visit.Informed |= wish == ServicesManager.ServiceType.Info;
		return WaitGranted(run, visitor, () => visitor.DesiredService != wish, ref before) ? wish : ServicesManager.ServiceType.None;
	}

	/// <summary>
	/// Waits until the condition holds, keeping the visitor's satisfaction of the frame before; false
	/// if the visitor leaves unsatisfied first.
	/// </summary>
	private static bool WaitGranted(GameRun run, Customer visitor, Func<bool> granted, ref float before)
	{
		for (float waited = 0.0f; !granted(); waited += Host.FrameTime)
		{
			if (visitor.BrainController.CurrentState.Name == "LeaveAgency")
			{
				return false;
			}
			Assert.True(waited < 20.0f, "the wish " + visitor.DesiredService + " was not granted");
			before = Satisfaction(visitor);
			run.Do("wait 0.01");
		}
		return true;
	}

	/// <summary>
	/// On Beginner nobody's satisfaction drains: every visitor served leaves satisfied. Moved to a
	/// viewfinder a visitor has seen the sights (no boost); moved to a photo spot it still wants its
	/// photo (taken there); the panorama, the photo and information each raise its satisfaction by
	/// the boost.
	/// </summary>
	[Fact]
	public void OnTheFirstVisitTheGenericTutorialLeadsToTheSightsWhereEachServiceRaisesAVisitorsSatisfactionUntilTheTally()
	{
		GameRun run = SightSeeing(profile =>
		{
			Beginner(profile);
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationGeneric, false);
			profile.SetHasSeenTutorial(Global.TutorialType.MicroGamePhotograph, false);
			profile.SetHasSeenTutorial(Global.TutorialType.MicroGameSightSeeing, false);
		});
		Assert.Equal(ScreenManager.ScreenType.Destination, GameRun.CurrentScreen);
		// Sightseeing has no tutorial of its own: the day starts after the generic one.
		run.Do("tap " + Root + "GenericTutorialWindow/ContinueButton\nwait 1");
		Assert.DoesNotContain("TutorialWindow/", run.Show());
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationGeneric));

		// A day on which every kind of wish comes up, one of them from a visitor's pooled object that
		// was informed on an earlier visit.
		UnityEngine.Random.seed = 13;
		HashSet<string> served = new HashSet<string>();
		HashSet<Customer> informed = new HashSet<Customer>();
		while (!run.Find(Root + "DestinationTallyScreen").active)
		{
			Customer visitor = NextWish();
			if (visitor != null)
			{
				bool move = visitor.WaitingToMoveToAnotherStation;
				// Informed on an earlier visit of the same pooled object.
				bool informedBefore = informed.Contains(visitor);
				ServicesManager.ServiceType wish = Serve(run, visitor, out float before);
				served.Add((move ? "move:" : "") + wish + (wish == ServicesManager.ServiceType.Info && informedBefore ? " again" : ""));
				if (wish == ServicesManager.ServiceType.Info)
				{
					informed.Add(visitor);
				}
				if (move && wish == ServicesManager.ServiceType.Sightseeing)
				{
					Assert.IsType<ViewfinderStation>(visitor.CurrentStation);
					Assert.InRange(Satisfaction(visitor), before - 0.01f, before + 0.01f);
				}
				else
				{
					Assert.InRange(Satisfaction(visitor), Math.Min(1.0f, before + 0.099f), Math.Min(1.0f, before + 0.101f));
				}
			}
			run.Do("wait 0.5");
			Assert.True(Time.time < 600.0f, "the day never ended");
		}
		// The photo is taken at the photo spot the visitor was moved to. A visitor's object back from
		// the pool asks as a new visitor.
		Assert.Equal(new HashSet<string> { "move:Sightseeing", "Sightseeing", "move:Picture", "Info", "Info again" }, served);
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.MicroGamePhotograph));
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.MicroGameSightSeeing));
		int visitors = AssertEveryoneServed();
		AssertTallyShows(run, visitors);
	}

	/// <summary>
	/// A visitor kept waiting for what it asked drains until it leaves unsatisfied and costs a life.
	/// </summary>
	[Fact]
	public void AVisitorLeftWaitingDrainsUntilItLeavesAndCostsALife()
	{
		GameRun run = SightSeeing();
		Customer visitor = null;
		WaitFor(run, () => (visitor = CharacterManager.ActiveCustomers.Find(HasWish)) != null, 30.0f);
		float satisfaction = Satisfaction(visitor);
		run.Do("wait 6");
		Assert.Equal(satisfaction - 0.1f, Satisfaction(visitor), 2);
		Assert.Equal(3, Bar().NumLivesRemaining);

		WaitFor(run, () => visitor.BrainController.CurrentState.Name == "LeaveAgency", 60.0f);
		Assert.True(Satisfaction(visitor) <= 0.0f);
		Assert.NotEqual(ServicesManager.ServiceType.None, visitor.DesiredService);
		Assert.InRange(Bar().CustomersLost, 1, 3);
		Assert.Equal(3 - Bar().CustomersLost, Bar().NumLivesRemaining);
		Assert.Equal(0, Bar().CustomersServed);
	}
}
