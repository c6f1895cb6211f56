// The Unity player stand-in's entry point: starts the first scene, then reads commands (one a line) from
// standard input until it ends or the game quits (Host.Usage lists them). Run from the repo root, where the
// game finds Assets/Data/text and keeps PlayerPrefs.json.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		var host = new Host(Console.Out);
		host.Start(args.Length > 0 ? args[0] : "loading");
		host.Run(Console.In);
		return 0;
	}
}
