/*
 * Covers the path from the title's Start button through the intro and outro stories, the
 * how-to-play pages and the agency map. Each test builds a run at the title, optionally changing
 * the new profile, and asserts screens, shown controls and profile flags. The setup helpers change
 * the profile handed to AtTitle, while Profile reads the current profile when an assertion runs.
 * Saving is checked by quitting and booting a new GameRun on the same save folder, with six
 * seconds of waiting before Start to get past the splash.
 */
using System;
using UnityEngine;
using Xunit;
using static Runs;

public class StoryHelpAgencyTests
{
	/// <summary>
	/// Tap on the title's start button plus a second for the fade; tests append more commands to
	/// it.
	/// </summary>
	private const string Start = "tap FrontendRoot/TitleScreen/StartButton\nwait 1";
	private const string Balloon = "StoryRoot/StoryInterfaceScreen/Balloon";
	private const string Help = "HowToPlayRoot/HowToPlayInterfaceScreen/";
	private const string Map = "AgencyMapRoot/AgencyMapInterfaceScreen/";
	/// <summary>
	/// Logbooks are numbered by location, so Book + "2" names the second agency's book.
	/// </summary>
	private const string Book = Map + "LogBookContainer/LogBook";

	private static void IntroSeen(ProfileManager.PlayerProfile profile)
	{
		profile.HasSeenIntroStory = true;
	}

	/// <summary>
	/// Location1 at the rank that unlocks Location2.
	/// </summary>
	private static void Location2Unlocked(ProfileManager.PlayerProfile profile)
	{
		// The intro is marked seen as well, so Start goes straight to the agency map rather than
		// the story.
		profile.HasSeenIntroStory = true;
		profile.SetServiceRank(Global.LocationType.Location1, RankManager.ServiceRank.Rank3);
	}

	/// <summary>
	/// Read when asked, so a check after a reboot sees the profile the new run loaded.
	/// </summary>
	private static ProfileManager.PlayerProfile Profile
	{
		get { return ProfileManager.Instance.CurrentPlayerProfile; }
	}

	/// <summary>
	/// The outro, as the last rank-up at the last location starts it.
	/// </summary>
	private static GameRun Outro()
	{
		GameRun run = AtTitle();
		// The story type is set before the screen change, so the story screen opens on the outro.
		Game.CurrentStoryType = Global.StoryType.Outro;
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Story, false);
		return Play(run, "wait 1");
	}

	[Fact]
	public void StartOpensTheIntroUntilItIsSeenThenTheAgencyMap()
	{
		Play(AtTitle(), Start);
		Assert.Equal(ScreenManager.ScreenType.Story, GameRun.CurrentScreen);
		Assert.Equal(Global.StoryType.Intro, Game.CurrentStoryType);

		Play(AtTitle(IntroSeen), Start);
		Assert.Equal(ScreenManager.ScreenType.AgencyMap, GameRun.CurrentScreen);
	}

	[Fact]
	public void ReadingTheIntroNamesThePlayerAndEndsAtTheAgencyMapWithTheIntroSeen()
	{
		GameRun run = Play(AtTitle(), Start);
		// The first balloon names the profile's player; the second appears only after the first is
		// continued.
		Assert.Contains("Balloon1/Label: Hello Ann!", run.Show());
		Assert.DoesNotContain("Balloon2", run.Show());

		Play(run, $"tap {Balloon}1/ContinueButton\nwait 1\ntap {Balloon}2/ContinueButton\nwait 1");
		Assert.Contains("Balloon3/Label", run.Show());
		Assert.DoesNotContain("Balloon2", run.Show());
		Assert.DoesNotContain("SkipButton", run.Show());
		// Two balloons in, the flag is still false: it is not set until the last balloon is
		// continued.
		Assert.False(Profile.HasSeenIntroStory);

		Play(run, $"tap {Balloon}3/ContinueButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.AgencyMap, GameRun.CurrentScreen);

		// Seen is saved on quitting: the next boot starts at the agency map.
		run.Do("quit");
		// A new GameRun on the old save folder boots from what quit saved.
		Play(new GameRun(saveFolder: run.SaveFolder), "wait 6\n" + Start);
		Assert.True(Profile.HasSeenIntroStory);
		Assert.Equal(ScreenManager.ScreenType.AgencyMap, GameRun.CurrentScreen);
	}

	[Fact]
	public void SkippingTheIntroAsksNoReturnsToTheStoryYesEndsItAsSeen()
	{
		GameRun run = Play(AtTitle(), Start + "\ntap StoryRoot/StoryInterfaceScreen/SkipButton\nwait 1");
		Assert.Contains("control StoryRoot/SkipStoryYesNoDialog/YesButton", run.Show());

		Play(run, "tap StoryRoot/SkipStoryYesNoDialog/NoButton\nwait 1");
		Assert.DoesNotContain("SkipStoryYesNoDialog", run.Show());
		Assert.Contains("Balloon1/Label", run.Show());
		// Dismissing the skip dialog with No leaves time running at normal speed.
		Assert.Equal(1.0f, Time.timeScale);

		Play(run, "tap StoryRoot/StoryInterfaceScreen/SkipButton\nwait 1\ntap StoryRoot/SkipStoryYesNoDialog/YesButton\nwait 1.5");
		Assert.Equal(ScreenManager.ScreenType.AgencyMap, GameRun.CurrentScreen);
		Assert.True(Profile.HasSeenIntroStory);
	}

	[Fact]
	public void TheOutroEndsOrSkipsToTheFrontendAndLeavesTheIntroUnseen()
	{
		GameRun run = Outro();
		Assert.Contains("Balloon1/Label: Congratulations Ann!", run.Show());
		Play(run, $"tap {Balloon}1/ContinueButton\nwait 1\ntap {Balloon}2/ContinueButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);

		// A fresh outro checks skipping. Neither way marks the intro seen, so the AtTitle profile
		// keeps its flag false.
		Play(Outro(), "tap StoryRoot/StoryInterfaceScreen/SkipButton\nwait 1\ntap StoryRoot/SkipStoryYesNoDialog/YesButton\nwait 1.5");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
		Assert.False(Profile.HasSeenIntroStory);
	}

	[Fact]
	public void HelpPagesTurnWithinTheirTabAndBackGoesToTheFrontend()
	{
		GameRun run = Play(AtTitle(), "tap FrontendRoot/TitleScreen/HowToPlayButton\nwait 1.5");
		Assert.Equal(ScreenManager.ScreenType.HowToPlay, GameRun.CurrentScreen);
		// Help opens on tab 1, page 1, where there is no left arrow.
		Assert.Contains("Tab1/Page1: Drag each customer", run.Show());
		Assert.DoesNotContain("LeftArrowButton", run.Show());

		Play(run, $"tap {Help}RightArrowButton\nwait 1\ntap {Help}RightArrowButton\nwait 1");
		Assert.Contains("Tab1/Page3", run.Show());
		Assert.DoesNotContain("Tab1/Page2", run.Show());
		// Faded out, the last page's right arrow is hidden.
		Assert.False(run.Find(Help + "RightArrowButton").active);

		Play(run, $"tap {Help}LeftArrowButton\nwait 1");
		Assert.Contains("Tab1/Page2", run.Show());
		// Stepping back from the last page brings the right arrow back as a control.
		Assert.Contains("control " + Help + "RightArrowButton", run.Show());

		Play(run, $"tap {Help}TabButton2\nwait 1");
		Assert.Contains("Tab2/Page1", run.Show());
		Assert.DoesNotContain("Tab1/", run.Show());
		// The selected tab's own button is not a control, and a new tab opens on its first page,
		// so the left arrow is hidden.
		Assert.DoesNotContain("control " + Help + "TabButton2", run.Show());
		Assert.False(run.Find(Help + "LeftArrowButton").active);

		Play(run, $"tap {Help}TabButton3\nwait 1");
		// Tab 3 opens with its right arrow hidden, as on a last page.
		Assert.False(run.Find(Help + "RightArrowButton").active);

		Play(run, $"tap {Help}BackButton\nwait 1.5");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
	}

	[Fact]
	public void TheTutorialButtonAsksAndYesLoadsTheTutorialFromHelp()
	{
		GameRun run = AtTitle();
		// Location2 is set first, so the final check shows that loading the tutorial from help
		// switches the location to Location1.
		Game.CurrentLocation = Global.LocationType.Location2;
		Play(run, $"tap FrontendRoot/TitleScreen/HowToPlayButton\nwait 1.5\ntap {Help}TutorialButton\nwait 1");
		Assert.Contains("control HowToPlayRoot/PlayTutorialYesNoDialog/YesButton", run.Show());

		Play(run, "tap HowToPlayRoot/PlayTutorialYesNoDialog/NoButton\nwait 1");
		Assert.DoesNotContain("PlayTutorialYesNoDialog", run.Show());
		Assert.Equal(ScreenManager.ScreenType.HowToPlay, GameRun.CurrentScreen);

		Play(run, $"tap {Help}TutorialButton\nwait 1");
		Play(run, "tap HowToPlayRoot/PlayTutorialYesNoDialog/YesButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.InGameTutorial, GameRun.CurrentScreen);
		Assert.True(Game.LoadedTutorialFromHowToPlay);
		Assert.Equal(Global.LocationType.Location1, Game.CurrentLocation);
	}

	[Fact]
	public void TheAgencyMapShowsUnlockedBooksAndPlaysTheChosenAgency()
	{
		// The reveal of Location2 is marked seen, so the map opens straight on book 2 without the
		// sequence played in the later test.
		GameRun run = AtTitle(profile => { Location2Unlocked(profile); profile.SetHasSeenLocationUnlockSequence(Global.LocationType.Location2, true); });
		Play(run, Start);
		// The highest unlocked agency comes first; the locked one has only its cover.
		Assert.Contains("control " + Book + "2/PlayButton", run.Show());
		Assert.Contains("text " + Book + "2/HeaderLabel: Agency 2", run.Show());
		Assert.False(run.Find(Book + "3").active);
		Assert.True(run.Find(Map + "LogBookContainer/LockedLogBook3").active);
		// Rank3 lights three stars.
		int[] frames = Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, star => run.Find(Book + "1/ServiceRankStar" + star).GetComponent<PackedSprite>().CurrentFrame);
		Assert.Equal(new[] { 1, 1, 1, 0, 0 }, frames);

		Play(run, $"tap {Map}RightArrowButton\nwait 1.5");
		Assert.DoesNotContain("PlayButton", run.Show());
		Assert.DoesNotContain("RightArrowButton", run.Show());
		// From book 2 at minus one screen width, one right tap slides the container a further
		// screen to the locked third book, at -2 screen widths.
		Assert.Equal(-2 * Global.SCREEN_WIDTH, run.Find(Map + "LogBookContainer").transform.localPosition.x, 1);

		// Two left taps reach book 1, the first, where the left arrow is gone.
		Play(run, $"tap {Map}LeftArrowButton\nwait 1.5\ntap {Map}LeftArrowButton\nwait 1.5");
		Assert.DoesNotContain("LeftArrowButton", run.Show());
		Play(run, $"tap {Book}1/PlayButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
		Assert.Equal(Global.LocationType.Location1, Game.CurrentLocation);
	}

	[Fact]
	public void BackOnTheAgencyMapGoesToTheFrontend()
	{
		Play(AtTitle(IntroSeen), Start + $"\ntap {Map}BackButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
	}

	[Fact]
	public void ANewlyUnlockedAgencyIsRevealedOnceThenPlayable()
	{
		// The reveal is not yet seen, so the map starts on book 1 at x 0, with no back or play
		// button while it runs.
		GameRun run = Play(AtTitle(Location2Unlocked), Start);
		Assert.DoesNotContain("BackButton", run.Show());
		Assert.DoesNotContain("PlayButton", run.Show());
		Assert.Equal(0, run.Find(Map + "LogBookContainer").transform.localPosition.x, 1);

		// At 2.5 s the container has slid one screen width left, onto the locked book 2, still
		// without a play button.
		Play(run, "wait 2.5");
		Assert.Equal(-Global.SCREEN_WIDTH, run.Find(Map + "LogBookContainer").transform.localPosition.x, 1);
		Assert.DoesNotContain("PlayButton", run.Show());

		// By 6.5 s the locked cover has faded to zero alpha and the controls are back.
		Play(run, "wait 4");
		Assert.Equal(0, run.Find(Map + "LogBookContainer/LockedLogBook2").renderer.material.color.a, 2);
		Assert.Contains("control " + Book + "2/PlayButton", run.Show());
		Assert.Contains("control " + Map + "BackButton", run.Show());
		Assert.Contains("control " + Map + "LeftArrowButton", run.Show());

		Play(run, $"tap {Book}2/PlayButton\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
		Assert.Equal(Global.LocationType.Location2, Game.CurrentLocation);

		// Seen once and saved on quitting: the next visit starts at the new agency, ready to play.
		run.Do("quit");
		GameRun again = Play(new GameRun(saveFolder: run.SaveFolder), "wait 6\n" + Start);
		// The reveal's seen flag is in the saved profile, so book 2 is playable at once.
		Assert.True(Profile.GetHasSeenLocationUnlockSequence(Global.LocationType.Location2));
		Assert.Contains("control " + Book + "2/PlayButton", again.Show());
	}
}
