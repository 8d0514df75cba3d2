/*
 * Drives boot and the front end through GameRun command scripts, then checks the current screen
 * and the shown controls and labels. The timing tests trace the splash's schedule on one run's
 * clock. The text-table test loads every parameterless static void method of Levels by name and
 * walks each root's transform tree. It then scans the source folder for literal GetText keys and
 * checks every one against TextManager.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Runs;

public class StartTests
{
	[Fact]
	public void BootShowsTheSplashThenTheFrontend()
	{
		// The run is kept so the next step continues its clock: 1 + 6 = 7 seconds is past the
		// splash.
		GameRun run = new GameRun().Do("wait 1");
		Assert.Equal(ScreenManager.ScreenType.Splash, GameRun.CurrentScreen);

		run.Do("wait 6");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
	}

	[Fact]
	public void ClickSkipsTheSplashOnlyAfterTwoSeconds()
	{
		GameRun run = new GameRun().Do("wait 1\nclick SplashRoot\nwait 0.5");
		Assert.Equal(ScreenManager.ScreenType.Splash, GameRun.CurrentScreen);

		// By 3 s the click is past the two-second mark, and at 3.2 s the front end is current.
		run.Do("wait 1.5\nclick SplashRoot\nwait 0.2");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
	}

	[Fact]
	public void WithoutAProfileTheFrontendOpensProfileSelect()
	{
		GameRun run = new GameRun().Do("wait 6");
		Assert.Contains("control FrontendRoot/ProfileSelectDialog/ProfileButton1", run.Show());
	}

	[Fact]
	public void WithAProfileTheTitleShowsItsName()
	{
		GameRun run = AtTitle();
		Assert.Contains("text FrontendRoot/TitleScreen/CurrentProfilePlayerName: Ann", run.Show());
		Assert.DoesNotContain("ProfileSelectDialog/ProfileButton1", run.Show());
	}

	/// <summary>
	/// CallerFilePath fills testFile with this source file's path at compile time, so src is found
	/// two folders up, whatever the working directory.
	/// </summary>
	private static string SourceFolder([CallerFilePath] string testFile = "")
	{
		return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(testFile), "..", "..", "src");
	}

	private static void AssertKnown(string key, string where)
	{
		// An unchanged result means the key has no entry in the table.
		Assert.True(TextManager.Instance.GetText(key) != key, key + " (" + where + ") is not in the text table");
	}

	private static void AssertLabelsKnown(Transform node, string path)
	{
		BMTextMesh label = node.GetComponent<BMTextMesh>();
		// A label whose key is in the table shows its text once awake; until then, and for good when
		// the key is missing, it holds the key.
		if (label != null && label.m_text.StartsWith("STR_"))
		{
			AssertKnown(label.m_text, path);
		}
		foreach (Transform child in node)
		{
			AssertLabelsKnown(child, path + "/" + child.name);
		}
	}

	[Fact]
	public void EveryTextKeyTheLevelsLabelsAndTheCodeNameIsInTheTextTable()
	{
		// Each level is built over the boot level, with a profile, as the game loads it.
		NewProfile();
		foreach (MethodInfo level in typeof(Levels).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
		{
			if (level.ReturnType == typeof(void) && level.GetParameters().Length == 0)
			{
				Engine.LoadLevel(level.Name);
				foreach (GameObject root in Engine.RootObjects)
				{
					AssertLabelsKnown(root.transform, level.Name + ": " + root.name);
				}
			}
		}
		// Only keys written literally as GetText("STR_...") are found; keys built at run time are
		// not.
		foreach (string file in Directory.GetFiles(SourceFolder(), "*.cs"))
		{
			foreach (Match key in Regex.Matches(File.ReadAllText(file), "GetText\\(\"(STR_\\w+)\"\\)"))
			{
				AssertKnown(key.Groups[1].Value, System.IO.Path.GetFileName(file));
			}
		}
	}
}
