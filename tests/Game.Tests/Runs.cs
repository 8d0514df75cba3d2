using System;
using Xunit;

/// <summary>
/// How the tests start runs with a player's profile and drive them strictly; used with
/// `using static Runs;`.
/// </summary>
internal static class Runs
{
	/// <summary>
	/// Boots past the splash and makes "Ann" in the first slot the current profile, set up as the
	/// test needs.
	/// </summary>
	public static GameRun NewProfile(Action<ProfileManager.PlayerProfile> setup = null)
	{
		GameRun run = new GameRun().Do("wait 6");
		ProfileManager.Instance.CreateProfile(ProfileManager.SlotType.Slot1, "Ann", true);
		setup?.Invoke(ProfileManager.Instance.CurrentPlayerProfile);
		return run;
	}

	/// <summary>
	/// A run at the title with a saved current profile "Ann", set up as the test needs.
	/// </summary>
	public static GameRun AtTitle(Action<ProfileManager.PlayerProfile> setup = null)
	{
		GameRun first = NewProfile(setup);
		ProfileManager.Instance.WriteProfiles();
		return new GameRun(saveFolder: first.SaveFolder).Do("wait 6");
	}

	/// <summary>
	/// Runs host commands; every tap and click must reach its object.
	/// </summary>
	public static GameRun Play(GameRun run, string commands)
	{
		run.Do(commands);
		Assert.DoesNotContain("does not take input", run.Output.ToString());
		Assert.DoesNotContain("no object", run.Output.ToString());
		return run;
	}
}
