/*
 * Exercises the title screen's dialogs by feeding command strings to a GameRun through Play and
 * checking labels, visibility, profile state and the files written to the run's save folder. Paths
 * are given relative to FrontendRoot, and small helpers read a text mesh, an active flag, the
 * current profile and a save file path. Create strings together the taps, typing and Return that
 * make a profile in a slot and confirm its difficulty, so several tests first build one or two
 * profiles this way. Persistence is checked by starting a new GameRun on the same save folder and
 * waiting 6 seconds.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Runs;

public class FrontendTests
{
	const string Dialogs = "FrontendRoot/";
	const string OpenSelect = "tap FrontendRoot/TitleScreen/ProfileSelectButton\nwait 1";
	const string OpenOptions = "tap FrontendRoot/TitleScreen/OptionsButton\nwait 1";

	/// <summary>
	/// From an open profile select: creates a profile in the slot (Enter) and confirms its difficulty.
	/// </summary>
	static string Create(int slot, string name)
	{
		// Slot numbers match the button names and SlotType, as in ProfileButton2 and Slot2. Return
		// confirms the typed name and opens the difficulty dialog, whose OK completes the profile.
		return "tap FrontendRoot/ProfileSelectDialog/ProfileButton" + slot + "\nwait 1\ntype " + name
			+ "\nkey Return\nwait 1\ntap FrontendRoot/DifficultySelectDialog/OkButton\nwait 1";
	}

	static string Text(GameRun run, string path)
	{
		return run.Find(Dialogs + path).GetComponent<BMTextMesh>().Text;
	}

	static bool Shown(GameRun run, string path)
	{
		return run.Find(Dialogs + path).active;
	}

	static ProfileManager.PlayerProfile Current
	{
		get { return ProfileManager.Instance.CurrentPlayerProfile; }
	}

	static string SaveFile(GameRun run, string name)
	{
		// Save files lie two fixed folders below the run's save folder. Profile files are numbered
		// from 000, so slot 3 writes playerprofile002.dat.
		return System.IO.Path.Combine(run.SaveFolder, "PeltaVan", "JetSetGo", name);
	}

	[Fact]
	public void CreatingAProfileKeepsNameCharactersAndOpensDifficulty()
	{
		GameRun run = Play(new GameRun(), "wait 6\ntap FrontendRoot/ProfileSelectDialog/ProfileButton2\nwait 1\ntype Al ex!");
		// Typing "Al ex!" leaves only "Alex" in the field; the space and the "!" are dropped.
		Assert.Equal("Alex", run.Find(Dialogs + "ProfileCreateDialog/NameEntryTextField").GetComponent<UITextField>().Text);

		// Return alone creates the profile in slot 2, makes it current and shows its name on the
		// title. The difficulty dialog's OK button is then listed in Show.
		Play(run, "key Return\nwait 1");
		Assert.Equal(ProfileManager.SlotType.Slot2, ProfileManager.Instance.CurrentPlayerProfileSlot);
		Assert.Equal("Alex", Current.Name);
		Assert.Equal("Alex", Text(run, "TitleScreen/CurrentProfilePlayerName"));
		Assert.False(Shown(run, "ProfileCreateDialog"));
		Assert.Contains("control FrontendRoot/DifficultySelectDialog/OkButton", run.Show());
	}

	[Fact]
	public void BlankAndTakenNamesWarnAndCreateNothing()
	{
		GameRun run = Play(new GameRun(), "wait 6\n" + Create(1, "Ann") + "\n" + OpenSelect
			+ "\ntap FrontendRoot/ProfileSelectDialog/ProfileButton2\nwait 1\nkey Return\nwait 0.2");
		// Return on an empty name shows this warning and keeps the OK button hidden.
		Assert.Equal("Please enter a name.", Text(run, "ProfileCreateDialog/WarningLabel"));
		Assert.False(Shown(run, "ProfileCreateDialog/OkButton"));

		// An edit hides the warning; OK with a name in use warns again.
		Play(run, "type Ann\nwait 0.1");
		Assert.False(Shown(run, "ProfileCreateDialog/WarningLabel"));
		Play(run, "tap FrontendRoot/ProfileCreateDialog/OkButton\nwait 0.2");
		Assert.Equal("That name is already taken.", Text(run, "ProfileCreateDialog/WarningLabel"));
		Assert.True(Shown(run, "ProfileCreateDialog/WarningLabel"));
		// Neither warning creates anything: slot 2 stays empty and Ann in slot 1 remains current.
		Assert.Null(ProfileManager.Instance.GetPlayerProfile(ProfileManager.SlotType.Slot2));
		Assert.Equal("Ann", Current.Name);

		// Cancel goes back to the profile select.
		Play(run, "tap FrontendRoot/ProfileCreateDialog/CancelButton\nwait 1");
		Assert.False(Shown(run, "ProfileCreateDialog"));
		Assert.True(Shown(run, "ProfileSelectDialog"));
	}

	[Fact]
	public void DifficultyStepsWithinItsRangeAndOkSavesTheProfiles()
	{
		const string Minus = "tap FrontendRoot/DifficultySelectDialog/DifficultyMinusButton\n";
		const string Plus = "tap FrontendRoot/DifficultySelectDialog/DifficultyPlusButton\n";
		GameRun run = Play(new GameRun(), "wait 6\ntap FrontendRoot/ProfileSelectDialog/ProfileButton3\nwait 1\ntype Ann\nkey Return\nwait 1");
		Assert.Equal("Casual", Text(run, "DifficultySelectDialog/DifficultyHeaderLabel"));

		Play(run, Minus + Minus);
		Assert.Equal("Beginner", Text(run, "DifficultySelectDialog/DifficultyHeaderLabel"));
		Assert.Equal("Patient customers and a gentle pace.", Text(run, "DifficultySelectDialog/DifficultyInfoLabel"));
		Play(run, Plus + Plus + Plus);
		Assert.Equal("Expert", Text(run, "DifficultySelectDialog/DifficultyHeaderLabel"));
		// Stepping only previews the choice. Until OK, the profile keeps Casual and no profile
		// file for slot 3 exists.
		Assert.Equal(Global.DifficultyType.Casual, Current.Difficulty);
		Assert.False(File.Exists(SaveFile(run, "playerprofile002.dat")));

		Play(run, "tap FrontendRoot/DifficultySelectDialog/OkButton\nwait 1");
		Assert.False(Shown(run, "DifficultySelectDialog"));
		Assert.True(File.Exists(SaveFile(run, "globalsettings.dat")));
		// OK writes both the global settings and the profile file.
		Assert.True(File.Exists(SaveFile(run, "playerprofile002.dat")));

		// The reload opens slot 3 as current with Expert, so both the current slot and the chosen
		// difficulty were saved.
		new GameRun(saveFolder: run.SaveFolder).Do("wait 6");
		Assert.Equal(ProfileManager.SlotType.Slot3, ProfileManager.Instance.CurrentPlayerProfileSlot);
		Assert.Equal(Global.DifficultyType.Expert, Current.Difficulty);
	}

	[Fact]
	public void SwitchingToAFilledSlotMakesItCurrent()
	{
		GameRun run = Play(new GameRun(), "wait 6\n" + Create(1, "Ann") + "\n" + OpenSelect + "\n" + Create(2, "Bob") + "\n" + OpenSelect);
		// A filled slot shows its profile name on its Selected button's Variable label. An empty
		// slot reads "Create Profile".
		Assert.Equal("Ann", Text(run, "ProfileSelectDialog/SelectedProfileButton1/Variable"));
		Assert.Equal("Bob", Text(run, "ProfileSelectDialog/SelectedProfileButton2/Variable"));
		Assert.Equal("Create Profile", Text(run, "ProfileSelectDialog/SelectedProfileButton3/Variable"));

		// Tapping a filled slot makes it current at once. That slot switches to its Selected
		// button, while the other slots keep their plain buttons.
		Play(run, "tap FrontendRoot/ProfileSelectDialog/ProfileButton1\nwait 0.2");
		Assert.Equal("Ann", Text(run, "TitleScreen/CurrentProfilePlayerName"));
		Assert.True(Shown(run, "ProfileSelectDialog/SelectedProfileButton1"));
		Assert.False(Shown(run, "ProfileSelectDialog/ProfileButton1"));
		Assert.True(Shown(run, "ProfileSelectDialog/ProfileButton2"));

		// After OK and quit, the reload shows Ann as current, so the switch was saved.
		Play(run, "tap FrontendRoot/ProfileSelectDialog/OkButton\nwait 1\nquit");
		new GameRun(saveFolder: run.SaveFolder).Do("wait 6");
		Assert.Equal("Ann", Current.Name);
	}

	[Fact]
	public void DeletingTheCurrentProfileRemovesItsFileAndFallsBack()
	{
		// Bob is created last in slot 3 and is current, so Delete offers Bob, whose file is
		// playerprofile002.dat.
		GameRun run = Play(new GameRun(), "wait 6\n" + Create(1, "Ann") + "\n" + OpenSelect + "\n" + Create(3, "Bob") + "\n" + OpenSelect
			+ "\ntap FrontendRoot/ProfileSelectDialog/DeleteButton\nwait 1");
		Assert.Equal("Bob", Text(run, "ProfileDeleteDialog/ProfileNameLabel"));
		Assert.True(File.Exists(SaveFile(run, "playerprofile002.dat")));

		// Deleting removes both the file and the slot. Current falls back to slot 1 (Ann), and the
		// select dialog stays open.
		Play(run, "tap FrontendRoot/ProfileDeleteDialog/DeleteButton\nwait 1");
		Assert.False(File.Exists(SaveFile(run, "playerprofile002.dat")));
		Assert.Null(ProfileManager.Instance.GetPlayerProfile(ProfileManager.SlotType.Slot3));
		Assert.Equal(ProfileManager.SlotType.Slot1, ProfileManager.Instance.CurrentPlayerProfileSlot);
		Assert.Equal("Ann", Text(run, "TitleScreen/CurrentProfilePlayerName"));
		Assert.True(Shown(run, "ProfileSelectDialog"));

		// Cancel keeps the profile; deleting the last one leaves no profile and no OK to leave by.
		Play(run, "tap FrontendRoot/ProfileSelectDialog/DeleteButton\nwait 1\ntap FrontendRoot/ProfileDeleteDialog/CancelButton\nwait 1");
		Assert.Equal("Ann", Current.Name);
		// With the last profile gone, the current profile is null and the slot is None. The
		// title's name label is empty, and neither OK nor Delete is shown.
		Play(run, "tap FrontendRoot/ProfileSelectDialog/DeleteButton\nwait 1\ntap FrontendRoot/ProfileDeleteDialog/DeleteButton\nwait 1");
		Assert.Null(Current);
		Assert.Equal(ProfileManager.SlotType.None, ProfileManager.Instance.CurrentPlayerProfileSlot);
		Assert.Equal("", Text(run, "TitleScreen/CurrentProfilePlayerName"));
		Assert.False(Shown(run, "ProfileSelectDialog/OkButton"));
		Assert.False(Shown(run, "ProfileSelectDialog/DeleteButton"));
	}

	[Fact]
	public void OptionsSetFullScreenVolumesAndDifficulty()
	{
		const string Options = "tap FrontendRoot/OptionsDialogPC/";
		GameRun run = Play(new GameRun(), "wait 6\n" + Create(1, "Ann") + "\n" + OpenOptions);
		// The game has turned full screen on by now, though the Screen stub starts windowed.
		// FullScreenOnButton is the one shown, and tapping it turns full screen off.
		Assert.True(UnityEngine.Screen.fullScreen);
		Assert.False(Shown(run, "OptionsDialogPC/FullScreenOffButton"));

		Play(run, Options + "FullScreenOnButton");
		Assert.False(UnityEngine.Screen.fullScreen);
		// The full-screen change is written to globalsettings.dat at once, well before Apply is
		// tapped.
		Assert.Contains("isFullScreen=\"false\"", File.ReadAllText(SaveFile(run, "globalsettings.dat")));
		Assert.True(Shown(run, "OptionsDialogPC/FullScreenOffButton"));
		Play(run, Options + "FullScreenOffButton");
		Assert.True(UnityEngine.Screen.fullScreen);

		Play(run, Options + "MusicMinusButton\n" + Options + "MusicMinusButton\n" + Options + "SfxPlusButton");
		// Each bar frame is one 0.2 step. Two Minus taps from 1.0 give frame 3 and 0.6. Plus at
		// the top leaves SFX at frame 5 and 1.0.
		Assert.Equal(3, run.Find(Dialogs + "OptionsDialogPC/MusicBar").GetComponent<PackedSprite>().CurrentFrame);
		Assert.Equal(0.6f, ProfileManager.Instance.MusicVolume, 3);
		Assert.Equal(0.6f, AudioManager.Instance.MusicVolume, 3);
		Assert.Equal(5, run.Find(Dialogs + "OptionsDialogPC/SfxBar").GetComponent<PackedSprite>().CurrentFrame);
		Assert.Equal(1.0f, AudioManager.Instance.SoundEffectVolume);
		// Five taps already take SFX from 1.0 to 0; the sixth checks that it holds at frame 0 and
		// 0.0.
		Play(run, string.Concat(System.Linq.Enumerable.Repeat(Options + "SfxMinusButton\n", 6)));
		Assert.Equal(0, run.Find(Dialogs + "OptionsDialogPC/SfxBar").GetComponent<PackedSprite>().CurrentFrame);
		Assert.Equal(0.0f, ProfileManager.Instance.SoundEffectVolume);

		// Difficulty changed in the options reaches the current profile before Apply, unlike the
		// create dialog, which waits for OK.
		Play(run, Options + "DifficultyMinusButton\n" + Options + "DifficultyMinusButton");
		Assert.Equal("Beginner", Text(run, "OptionsDialogPC/DifficultyLabel"));
		Assert.Equal(Global.DifficultyType.Beginner, Current.Difficulty);

		Play(run, Options + "ApplyButton\nwait 1");
		Assert.False(Shown(run, "OptionsDialogPC"));
	}

	[Fact]
	public void CreditsWaitScrollLoopAndCloseOnContinue()
	{
		GameRun run = Play(new GameRun(), "wait 6\n" + Create(1, "Ann") + "\n" + OpenOptions + "\ntap FrontendRoot/OptionsDialogPC/CreditsButton\nwait 0.5");
		Transform scroll = run.Find(Dialogs + "CreditsDialog/ScrollContainer").transform;
		Assert.False(Shown(run, "OptionsDialogPC"));
		// Opening the credits hides the options. After 0.5 seconds the scroll container still sits
		// at y 0.
		Assert.Equal(0.0f, scroll.localPosition.y);

		Play(run, "wait 2");
		float y = scroll.localPosition.y;
		// Two seconds later it has moved up, to somewhere between 1 and 100.
		Assert.InRange(y, 1.0f, 100.0f);
		// Past the end it starts over from the start position.
		Play(run, "wait 20");
		Assert.InRange(scroll.localPosition.y, -500.0f, 0.0f);

		Play(run, "tap FrontendRoot/CreditsDialog/ContinueButton\nwait 1");
		Assert.False(Shown(run, "CreditsDialog"));
	}

	[Fact]
	public void QuitNoClosesAndYesSlidesOutSavesAndEndsTheRun()
	{
		GameRun run = Play(new GameRun(), "wait 6\n" + Create(1, "Ann") + "\n" + OpenOptions
			+ "\ntap FrontendRoot/OptionsDialogPC/MusicMinusButton\ntap FrontendRoot/OptionsDialogPC/ApplyButton\nwait 1"
			+ "\ntap FrontendRoot/TitleScreen/QuitButton\nwait 1\ntap FrontendRoot/QuitDialog/NoButton\nwait 1");
		// No closes the dialog and the host keeps running.
		Assert.False(Shown(run, "QuitDialog"));
		Assert.False(run.Host.Quit);

		Play(run, "tap FrontendRoot/TitleScreen/QuitButton\nwait 1\ntap FrontendRoot/QuitDialog/YesButton");
		// Yes does not quit at once: input is blocked while the dialog slides out. Half a second
		// later the host has quit.
		Assert.False(run.Host.Quit);
		Assert.True(UIManager.instance.blockInput);
		Play(run, "wait 0.5");
		Assert.True(run.Host.Quit);
		// The music step applied earlier (1.0 down to 0.8) was saved in the global settings on the
		// way out.
		Assert.Contains("musicVolume=\"0.8\"", File.ReadAllText(SaveFile(run, "globalsettings.dat")));

		// A fresh run on the same folder starts with music at 0.8, shown as frame 4 on the music
		// bar.
		GameRun again = Play(new GameRun(saveFolder: run.SaveFolder), "wait 6\n" + OpenOptions);
		Assert.Equal(0.8f, AudioManager.Instance.MusicVolume, 3);
		Assert.Equal(4, again.Find(Dialogs + "OptionsDialogPC/MusicBar").GetComponent<PackedSprite>().CurrentFrame);
	}
}
