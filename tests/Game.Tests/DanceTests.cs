using System;
using UnityEngine;
using Xunit;
using static Destinations;

/// <summary>
/// A night at the dance, flown to from the travel map with a full plane to the Galapagos: the
/// song's arrows scroll to the target, one a second, and the player taps (or keys) each as it arrives.
/// </summary>
public class DanceTests
{
	private const string Game = "DestinationTypeRoot/MicroGameDance/";

	/// <summary>
	/// From the world map of the first agency at the rank that flies to the Galapagos (every tutorial
	/// seen but those the setup clears) through the travel map to the dance.
	/// </summary>
	private static GameRun Dance(Action<ProfileManager.PlayerProfile> setup = null)
	{
		return FlyTo(Global.FlightDestinationType.Galapagos, setup, RankManager.ServiceRank.Rank3);
	}

	private static MicroGameDance DanceGame()
	{
		return ((DestinationTypeDanceRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot).m_microGameDance;
	}

	private static float Satisfaction(Customer dancer)
	{
		return ((GameModeDestinationDanceCustomer)dancer.GameModeCustomer).SatisfactionController.Satisfaction;
	}

	private static bool OnTheFloor(Customer dancer)
	{
		return dancer.CurrentStation != null && dancer.BrainController.CurrentState.Name == "AtStation";
	}

	/// <summary>
	/// The next arrow to judge, once it is less than `within` seconds from the target.
	/// </summary>
	private static MicroGameDance.TimeLineAction NextArrow(GameRun run, float within)
	{
		MicroGameDance.TimeLine timeLine = DanceGame().m_timeLine;
		MicroGameDance.TimeLineAction next = null;
		WaitFor(run, () => (next = timeLine.m_actions.Find(a => a.m_actionState == MicroGameDance.ActionState.Waiting)) != null && next.m_time - timeLine.m_trackTime < within, 5.0f, "for an arrow");
		return next;
	}

	/// <summary>
	/// Taps the arrow's button as the arrow reaches the target (the tap's press comes a frame after
	/// it is typed).
	/// </summary>
	private static void Hit(GameRun run)
	{
		MicroGameDance.TimeLineAction next = NextArrow(run, 0.1f);
		run.Do("tap " + Game + next.m_actionType + "Button");
	}

	/// <summary>
	/// Hits every arrow until the condition holds.
	/// </summary>
	private static void DanceUntil(GameRun run, Func<bool> until, float seconds)
	{
		MicroGameDance.TimeLine timeLine = DanceGame().m_timeLine;
		for (float start = Time.time; !until(); )
		{
			Assert.True(Time.time < start + seconds, "danced " + seconds + " s in vain");
			MicroGameDance.TimeLineAction next = timeLine.m_actions.Find(a => a.m_actionState == MicroGameDance.ActionState.Waiting);
			run.Do(next != null && next.m_time - timeLine.m_trackTime < 0.1f ? "tap " + Game + next.m_actionType + "Button" : "wait 0.03");
		}
	}

	[Fact]
	public void OnTheFirstVisitTheTutorialsLeadToTheDanceWhereArrowsHitInTimeSatisfyEveryDancerUntilTheTally()
	{
		GameRun run = Dance(profile =>
		{
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationGeneric, false);
			profile.SetHasSeenTutorial(Global.TutorialType.DestinationDance, false);
		});
		Assert.Equal(ScreenManager.ScreenType.Destination, GameRun.CurrentScreen);
		run.Do("tap " + Root + "GenericTutorialWindow/ContinueButton\nwait 1");
		Assert.Contains("control " + Root + "DanceTutorialWindow/ContinueButton", run.Show());
		run.Do("tap " + Root + "DanceTutorialWindow/ContinueButton\nwait 1");
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationGeneric));
		Assert.True(profile.GetHasSeenTutorial(Global.TutorialType.DestinationDance));

		// The clerk walks in, and the dance game opens as the day starts.
		WaitFor(run, () => State() == "InGame", 10.0f);
		// The arrows' buttons slide up onto the screen one after another.
		DanceUntil(run, () => run.Show().Contains("control " + Game + "DownButton"), 2.0f);
		DanceUntil(run, () => run.Find(Root + "DestinationTallyScreen").active, 200.0f);
		int dancers = AssertEveryoneServed();
		Assert.Equal(((GameModeDestinationDance)ScreenManager.Instance.CurrentScreen.GameMode).m_maxCustomersForStage, dancers);
		Assert.False(run.Find(Game.TrimEnd('/')).active);
		// 40 arrows in a row at the Galapagos.
		Assert.True(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy08_Location01_DoTheDarwin));
		AssertTallyShows(run, dancers);
	}

	/// <summary>
	/// Keys and buttons alike: a hit raises every dancer on the floor (not one still walking in) by
	/// the game mode's gain; the fifth hit in a row shows the streak; a dancer filled up leaves served;
	/// a wrong arrow lowers the dancers on the floor by the loss and ends the streak.
	/// </summary>
	[Fact]
	public void AHitRaisesTheDancersOnTheFloorAndBuildsTheStreakAndAWrongArrowLowersThemAndEndsIt()
	{
		GameRun run = Dance();
		WaitFor(run, () => CharacterManager.ActiveCustomers.Exists(OnTheFloor) && CharacterManager.ActiveCustomers.Exists(c => c.BrainController.CurrentState.Name == "MoveToStation"), 30.0f);
		MicroGameDance.TimeLineAction next = NextArrow(run, 0.1f);
		Customer dancer = CharacterManager.ActiveCustomers.Find(OnTheFloor);
		Customer walking = CharacterManager.ActiveCustomers.Find(c => c.BrainController.CurrentState.Name == "MoveToStation");
		float floor = Satisfaction(dancer), walkingIn = Satisfaction(walking);
		run.Do("key " + next.m_actionType + "Arrow");
		Assert.Equal(MicroGameDance.ActionState.Success, next.m_actionState);
		Assert.Equal(floor + 0.1f, Satisfaction(dancer), 4);
		Assert.Equal(walkingIn, Satisfaction(walking));

		for (int streak = 2; streak <= 4; ++streak)
		{
			Hit(run);
		}
		Assert.False(run.Find(Game + "Header").active);
		Hit(run);
		Assert.Contains("text " + Game + "Header/HeaderLabel: 5 Streak!", run.Show());
		Assert.Equal(1.0f, Satisfaction(dancer), 4);
		run.Do("wait 0.1");
		Assert.Equal("LeaveAgency", dancer.BrainController.CurrentState.Name);
		Assert.Equal(CharacterManager.ActiveCustomers.FindAll(c => c.BrainController.CurrentState.Name == "LeaveAgency").Count, Bar().CustomersServed);

		WaitFor(run, () => (dancer = CharacterManager.ActiveCustomers.Find(OnTheFloor)) != null, 30.0f);
		next = NextArrow(run, 0.1f);
		MicroGameDance.ActionType wrong = next.m_actionType == MicroGameDance.ActionType.Up ? MicroGameDance.ActionType.Down : MicroGameDance.ActionType.Up;
		floor = Satisfaction(dancer);
		run.Do("tap " + Game + wrong + "Button");
		Assert.Equal(MicroGameDance.ActionState.Fail, next.m_actionState);
		Assert.Equal(floor - 0.1f, Satisfaction(dancer), 4);
		run.Do("wait 3");
		Assert.False(run.Find(Game + "Header").active);
		Assert.Equal(3, Bar().NumLivesRemaining);
	}

	/// <summary>
	/// On Beginner a miss costs nothing: nobody dancing is ever satisfied or lost, so the dancers stay
	/// past the end of the day until the song is over, and then go home uncounted.
	/// </summary>
	[Fact]
	public void OnBeginnerMissedArrowsCostNothingAndUnsatisfiedDancersStayUntilTheSongEndsAfterTheDay()
	{
		GameRun run = Dance(Beginner);
		WaitFor(run, () => State() == "InGame", 10.0f);
		MicroGameDance.TimeLine timeLine = DanceGame().m_timeLine;
		WaitFor(run, () => DayManager.EndOfDay, 120.0f);
		Assert.True(timeLine.m_currentActionInfo < timeLine.m_actionInfos.Length);
		Assert.True(CharacterManager.ActiveCustomers.FindAll(OnTheFloor).Count > 1);
		Assert.True(CharacterManager.ActiveCustomers.TrueForAll(dancer => Satisfaction(dancer) == 0.5f));

		run.Do("wait 5");
		Assert.Equal("InGame", State());
		WaitFor(run, () => State() == "GameOver", 60.0f);
		Assert.Equal(timeLine.m_actionInfos.Length, timeLine.m_currentActionInfo);
		Assert.Empty(timeLine.m_actions);
		WaitFor(run, () => run.Find(Root + "DestinationTallyScreen").active, 30.0f);
		Assert.Equal(0, Bar().CustomersServed);
		Assert.Equal(0, Bar().CustomersLost);
	}

	/// <summary>
	/// Each arrow let pass lowers the dancers; one emptied leaves and costs a life, until the trip
	/// fails.
	/// </summary>
	[Fact]
	public void MissedArrowsEmptyTheDancersWhoLeaveAndCostALifeUntilTheTripFails()
	{
		GameRun run = Dance();
		Customer dancer = null;
		WaitFor(run, () => (dancer = CharacterManager.ActiveCustomers.Find(OnTheFloor)) != null, 30.0f);
		MicroGameDance.TimeLineAction next = NextArrow(run, 0.1f);
		float floor = Satisfaction(dancer);
		WaitFor(run, () => next.m_actionState != MicroGameDance.ActionState.Waiting, 2.0f);
		Assert.Equal(MicroGameDance.ActionState.Fail, next.m_actionState);
		Assert.Equal(floor - 0.1f, Satisfaction(dancer), 4);

		WaitFor(run, () => dancer.BrainController.CurrentState.Name == "LeaveAgency", 10.0f);
		Assert.Equal(0.0f, Satisfaction(dancer));
		Assert.InRange(Bar().CustomersLost, 1, 2);
		Assert.Equal(3 - Bar().CustomersLost, Bar().NumLivesRemaining);
		AssertTheTripFails(run, 60.0f);
	}
}
