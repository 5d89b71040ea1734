// The start: `dotnet run --project host [-- --scene NAME] [--seed N]` builds the first scene, then runs one
// command a line from standard input (see Commands) until the input ends, `quit`, or the game quits.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = "Logo";
		int? seed = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length)
			{
				scene = args[++i];
			}
			else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int n))
			{
				seed = n;
				i++;
			}
			else
			{
				Console.Error.WriteLine("usage: Host [--scene NAME] [--seed N]");
				return 2;
			}
		}

		Runner.Reset(seed: seed);
		Scenes.Register();
		try
		{
			Runner.LoadScene(scene);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			return 2;
		}

		bool echo = Console.IsInputRedirected;
		string line;
		while (!Runner.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			if (echo)
			{
				Console.WriteLine("> " + line.Trim());
			}
			Console.WriteLine(Commands.Execute(line));
		}
		return 0;
	}
}
