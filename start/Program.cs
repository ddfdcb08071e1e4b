// The start: the Unity player's part. Builds the boot scene, runs the frames (1/30 s each) and reads commands, one a
// line, from a script file or standard input: tap PATH (PATH#N the N-th), key escape, type TEXT, wait SECONDS,
// pause on|off, net on|off, screen, quit. Options: --save DIR (or the environment variable CATS_SAVE_DIR) sets the save
// folder, default "save" beside the program; --debug turns the debug switch on, as a development build (the test panel).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string save = Environment.GetEnvironmentVariable("CATS_SAVE_DIR"), script = null;
		bool debug = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else if (args[i] == "--debug") debug = true;
			else script = args[i];
		}
		var host = new Host(save, debug);
		host.Boot();
		using var input = script != null ? new StreamReader(script) : new StreamReader(Console.OpenStandardInput());
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!host.Run(line, Console.Out)) break;
		}
		host.Quit();
		return 0;
	}
}
