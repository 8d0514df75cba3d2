using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as the host runs it, with its saves in a folder of its own.
/// </summary>
public class GameRun
{
	public readonly Host Host;
	public readonly StringWriter Output = new StringWriter();
	public readonly string SaveFolder;

	public GameRun(string level = "Boot", string saveFolder = null)
	{
		SaveFolder = saveFolder ?? Directory.CreateTempSubdirectory("game-tests").FullName;
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SaveFolder);
		Host = new Host(Output);
		Host.Boot(level);
	}

	/// <summary>
	/// Runs host commands, one a line.
	/// </summary>
	public GameRun Do(string commands)
	{
		foreach (string line in commands.Split('\n'))
		{
			Host.Execute(line);
		}
		// The engine logs a script's exception and goes on, as Unity does; a run has none.
		Assert.Null(Engine.LastException);
		return this;
	}

	public string Show()
	{
		return Host.Show();
	}

	public GameObject Find(string path)
	{
		return Host.Find(path);
	}

	public static ScreenManager.ScreenType CurrentScreen
	{
		get { return ScreenManager.Instance.CurrentScreenType; }
	}
}
