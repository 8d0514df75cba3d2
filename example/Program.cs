// The host: boots the game and runs its frames, reading a player's input as commands, one a line,
// from standard input or from the file given as argument. `--level NAME` starts at a named level
// instead of the boot level.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string level = "Boot";
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--level" && i + 1 < args.Length)
			{
				level = args[++i];
			}
			else
			{
				input = File.OpenText(args[i]);
			}
		}

		Host host = new Host(Console.Out);
		host.Boot(level);
		host.Run(input);
		return 0;
	}
}
