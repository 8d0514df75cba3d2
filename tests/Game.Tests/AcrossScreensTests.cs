/*
 * Drives the game with scripted command strings (wait, tap, drag, focus, click) on GameRun
 * instances and checks behaviour that spans screen changes: trophies reached on the world map and
 * saved, focus loss pausing time and audio, music fades and volume, a customer's balloon and
 * hearts, the pause menu refusing taps, quitting when input ends, and the memory test screens.
 * WorldMap is the shared entry. It builds a profile or reloads a save folder, sets the current
 * location and switches to the world map. Each test then chains more commands with Do and reads
 * the result back through Find, Show, Output, the static managers and the saved files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Runs;

public class AcrossScreensTests
{
	/// <summary>
	/// Prefix of the trophy notifier's title line in Show's output; the trophy's display name
	/// follows it, as in Notifier + "Nest Egg".
	/// </summary>
	private const string Notifier = "TrophyRoot/TrophyUnlockNotifier/TitleLabel: ";

	/// <summary>
	/// Arrives on the agency's world map with a profile that has seen its tutorials and may travel,
	/// set up further by `setup`; or, given a save folder, with the profile saved there.
	/// </summary>
	internal static GameRun WorldMap(Global.LocationType location, Action<ProfileManager.PlayerProfile> setup, string saveFolder = null)
	{
		// Given a save folder, setup is never called, which is why ASavedTrophyIsNotAnnouncedAgain
		// can pass null. Without one, setup runs on the new profile, so a null setup would throw
		// there.
		GameRun run = saveFolder != null ? new GameRun(saveFolder: saveFolder).Do("wait 6") : NewProfile(profile =>
		{
			// Counting from 0 up to Num relies on TutorialType values running contiguously from 0.
			for (Global.TutorialType tutorial = 0; tutorial < Global.TutorialType.Num; ++tutorial)
			{
				profile.SetHasSeenTutorial(tutorial, true);
			}
			profile.DestinationTravelUnlocked = true;
			setup(profile);
		});
		// Set before the screen change, so the world map is entered with this location already
		// current.
		Game.CurrentLocation = location;
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
		// Callers start 1.5 seconds after the switch. The first trophy test shows that arrival
		// trophies are already unlocked and saved by then.
		return run.Do("wait 1.5");
	}

	/// <summary>
	/// The agency at the top rank, its rank-up already seen.
	/// </summary>
	private static void TopRank(ProfileManager.PlayerProfile profile, Global.LocationType location)
	{
		profile.SetServiceRank(location, RankManager.ServiceRank.Rank5);
		profile.SetHasSeenRankUpSequenceFor(location, RankManager.ServiceRank.Rank5, true);
	}

	[Fact]
	public void TrophiesReachedOnTheWorldMapAreSavedAndShownOneAtATime()
	{
		// The second agency at the top rank with a nest egg reaches two trophies on arrival.
		GameRun run = WorldMap(Global.LocationType.Location2, profile =>
		{
			TopRank(profile, Global.LocationType.Location2);
			// Earnings equal to the Nest Egg value exactly are enough to reach it, so the
			// threshold counts as met on equality.
			profile.GetLocationData(Global.LocationType.Location2).m_moneyEarned = TrophyManager.Trophy10_Location02_NestEgg_Value;
		});
		// Reads the first playerprofile*.dat found anywhere under the save folder, before any
		// notice has run its course.
		string saved = File.ReadAllText(Directory.GetFiles(run.SaveFolder, "playerprofile*.dat", SearchOption.AllDirectories)[0]);
		Assert.Contains("id=\"trophy10\" isUnlocked=\"true\"", saved);
		Assert.Contains("id=\"trophy11\" isUnlocked=\"true\"", saved);

		Assert.Contains(Notifier + "Nest Egg", run.Show());
		// The notifier's icon frame is the trophy type's value plus one, which keeps frame 0 for a
		// locked icon. The shelf below shows 10 and 11 for these two trophies.
		Assert.Equal((int)TrophyManager.TrophyType.Trophy10_Location02_NestEgg + 1, run.Find("TrophyRoot/TrophyUnlockNotifier/IconSprite").GetComponent<PackedSprite>().CurrentFrame);
		// At 5.5 seconds after arrival Nest Egg still shows and Five Stars is not up yet. Two
		// seconds later it is, so the notices follow one another instead of overlapping.
		run.Do("wait 4");
		Assert.Contains(Notifier + "Nest Egg", run.Show());
		Assert.DoesNotContain(Notifier + "Five Stars", run.Show());
		run.Do("wait 2");
		Assert.Contains(Notifier + "Five Stars", run.Show());

		// The shelf holds the agency's eight trophies, from Trophy09; frame 0 is a locked one.
		run.Do("tap WorldMapRoot/WorldMapLogBook/TrophiesButton\nwait 1");
		List<int> frames = new List<int>();
		// Enumerating a Transform visits its direct children in order. Only active children
		// carrying a PackedSprite are counted.
		foreach (Transform icon in run.Find("WorldMapRoot/TrophyShelf/TrophyShelfDialog").transform)
		{
			PackedSprite sprite = icon.GetComponent<PackedSprite>();
			if (sprite != null && icon.gameObject.active)
			{
				frames.Add(sprite.CurrentFrame);
			}
		}
		// The second and third icons (Trophy10, Trophy11) show their frames. The six others stay
		// at the locked frame 0.
		Assert.Equal(new[] { 0, 10, 11, 0, 0, 0, 0, 0 }, frames);
	}

	[Fact]
	public void ASavedTrophyIsNotAnnouncedAgain()
	{
		GameRun first = WorldMap(Global.LocationType.Location1, profile => TopRank(profile, Global.LocationType.Location1));
		Assert.Contains(Notifier + "Five Stars", first.Show());

		// Reloading the first run's save folder skips setup, so null is passed. The trophy is
		// still unlocked, yet no notifier line appears at all.
		GameRun run = WorldMap(Global.LocationType.Location1, null, first.SaveFolder);
		Assert.True(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy03_Location01_5Star));
		Assert.DoesNotContain(Notifier, run.Show());
	}

	[Fact]
	public void LosingFocusPausesTheGameAndItsAudioUntilFocusReturnsEvenAcrossAScreenChange()
	{
		// Focus is lost right after Play is tapped. The screen change to InGame still completes
		// within the 2 seconds.
		GameRun run = WorldMap(Global.LocationType.Location1, profile => { }).Do("tap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nfocus off\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.InGame, GameRun.CurrentScreen);
		// Compared with a small bound rather than 0, so any near-zero pause scale passes.
		Assert.True(Time.timeScale < 0.001f);
		Assert.True(AudioListener.pause);

		// Within 0.2 seconds of focus returning, time scale is exactly 1.0 again and audio is
		// unpaused.
		run.Do("focus on\nwait 0.2");
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void ATrophyNoticeRunsItsCourseWhileFocusIsLost()
	{
		// Time scale stays near zero for the whole 6 seconds, yet the rank-5 notice is gone by the
		// end, so the notice does not run on scaled game time.
		GameRun run = WorldMap(Global.LocationType.Location1, profile => TopRank(profile, Global.LocationType.Location1)).Do("focus off\nwait 6");
		Assert.True(Time.timeScale < 0.001f);
		Assert.DoesNotContain(Notifier, run.Show());
	}

	[Fact]
	public void OnAWorkingDayShowTellsWhatAWaitingCustomerWantsAndHowManyHeartsItHas()
	{
		const string Customer = "sprite StageRoot/CharacterManager/Customer(0)/";
		// Thirty seconds into the day, the first active customer is waiting and wants a brochure.
		GameRun run = WorldMap(Global.LocationType.Location1, profile => { }).Do("tap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 30");
		// The balloon plays the animation named after the wish; the hearts show frame 5 - hearts left.
		Assert.Equal(ServicesManager.ServiceType.Brochure, CharacterManager.ActiveCustomers[0].DesiredService);
		Assert.Contains(Customer + "BalloonController(Clone)/BalloonSprite: moveto_brochure 0", run.Show());
		Assert.Contains(Customer + "PatienceController(Clone): hearts " + (PatienceController.MAX_HEARTS - CharacterManager.ActiveCustomers[0].PatienceController.HeartsRemaining), run.Show());
		// Show lists instantiated pieces under their object names only; no "Prefabs/" text appears
		// anywhere in its output.
		Assert.DoesNotContain("Prefabs/", run.Show());

		// Dragging the customer onto the brochure station switches its balloon from
		// moveto_brochure to request_brochure within a second.
		run.Do("drag StageRoot/CharacterManager/Customer(0) StageRoot/Stations/BrochureStation_Version1\nwait 1");
		Assert.Contains(Customer + "BalloonController(Clone)/BalloonSprite: request_brochure 0", run.Show());
	}

	[Fact]
	public void GoingBackFromTheAgencyMapBeforeItsMusicFadesInPlaysTheTitleMusic()
	{
		// The agency map's track waits a second for the title's to fade; going back replaces it then.
		GameRun run = AtTitle(profile => profile.HasSeenIntroStory = true).Do("tap FrontendRoot/TitleScreen/StartButton\nwait 0.5\ntap AgencyMapRoot/AgencyMapInterfaceScreen/BackButton\nwait 3");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
		// GetComponentInChildren gives the first AudioSource under the AudioManager. Its volume
		// must be exactly 1.0 once the 3 seconds are over.
		AudioSource music = AudioManager.Instance.GetComponentInChildren<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal(1.0f, music.volume);
	}

	[Fact]
	public void MusicTurnedDownWhileTheDaysTrackFadesInStaysDown()
	{
		const string Root = "InGameRoot/";
		// Opens the menu, then options, two seconds into the day and taps MusicMinus once. The
		// final 3 seconds let any fade finish.
		WorldMap(Global.LocationType.Location1, profile => { }).Do("tap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 2\ntap " + Root + "InGameTopInterfaceBar/MenuButton\nwait 0.3\ntap " + Root + "InGameMainMenu/OptionsButton\nwait 0.3\ntap " + Root + "OptionsDialogPC/MusicMinusButton\nwait 3");
		// One step down from 1.0 gives 0.8, checked to 3 decimals. The playing source must end at
		// the lowered volume rather than be faded back up to full.
		Assert.Equal(0.8f, AudioManager.Instance.MusicVolume, 3);
		Assert.Equal(0.8f, AudioManager.Instance.GetComponentInChildren<AudioSource>().volume, 3);
	}

	[Fact]
	public void ThePauseMenuTakesNoTapWhileItSlidesAwayEvenAsTheStartNotifierCloses()
	{
		const string Root = "InGameRoot/";
		// At 5.3 seconds into the day the start notifier is still open when the menu is opened.
		// Its GameObject is taken from the in-game screen's root.
		GameRun run = WorldMap(Global.LocationType.Location1, profile => { }).Do("tap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 5.3\ntap " + Root + "InGameTopInterfaceBar/MenuButton\nwait 0.5");
		GameObject notifier = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot.m_gameStartNotifierWindow.gameObject;
		Assert.True(notifier.active);

		// The notifier's last tenth of a second runs out while the menu slides away.
		run.Do("tap " + Root + "InGameMainMenu/ResumeButton\nwait 0.15\ntap " + Root + "InGameTopInterfaceBar/MenuButton\nwait 1");
		// 0.15 seconds after Resume the second MenuButton tap is refused, and the run's Output
		// records it. A second later the menu is closed, time runs at 1.0 and the notifier has
		// closed too.
		Assert.Contains("tap: " + Root + "InGameTopInterfaceBar/MenuButton does not take input now", run.Output.ToString());
		Assert.False(run.Find(Root + "InGameMainMenu").active);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(notifier.active);
	}

	[Fact]
	public void AnInputThatEndsWithoutQuitClosesTheGameWhichKeepsTheIntroSeen()
	{
		// Host.Run reads commands from the reader. The input ends after the story skip without a
		// quit command, and the host quits on its own.
		GameRun run = AtTitle();
		run.Host.Run(new StringReader("tap FrontendRoot/TitleScreen/StartButton\nwait 1\ntap StoryRoot/StoryInterfaceScreen/SkipButton\nwait 1\ntap StoryRoot/SkipStoryYesNoDialog/YesButton\nwait 1.5"));
		Assert.True(run.Host.Quit);

		// A new run on the same folder shows that the intro story was saved as seen before the
		// host quit.
		new GameRun(saveFolder: run.SaveFolder).Do("wait 6");
		Assert.True(ProfileManager.Instance.CurrentPlayerProfile.HasSeenIntroStory);
	}

	[Fact]
	public void MemoryTest2ClickLoadsMemoryTest1WhoseClickTintsItsSpriteWhiteThenRed()
	{
		// Starts straight on the MemoryTest2 screen. A click on its root loads MemoryTest1, and
		// MemoryTest2Root no longer exists.
		GameRun run = new GameRun("MemoryTest2").Do("wait 0.5\nclick MemoryTest2Root\nwait 1");
		Assert.Equal(ScreenManager.ScreenType.MemoryTest1, GameRun.CurrentScreen);
		Assert.Null(GameObject.Find("MemoryTest2Root"));

		// The material is fetched once, so the later colour checks read that same Material object.
		Material sprite = run.Find("MemoryTest1Root/Sprite").renderer.material;
		run.Do("click MemoryTest1Root\nwait 0.4");
		// At 0.4 seconds the colour is rounded to 2 decimals and must be white. One second later
		// it is exactly opaque red.
		Assert.Equal(new[] { 1.0, 1.0, 1.0 }, new double[] { Math.Round(sprite.color.r, 2), Math.Round(sprite.color.g, 2), Math.Round(sprite.color.b, 2) });
		run.Do("wait 1");
		Assert.Equal(new Color(1.0f, 0.0f, 0.0f, 1.0f), sprite.color);
	}
}
