using System;
using System.IO;
using UnityEngine;

/// <summary>One run of the start: the boot scene in a fresh save folder (or a given one), fed the start's commands.</summary>
public sealed class Session : IDisposable
{
	public readonly Host Host;
	public readonly string SaveFolder;
	readonly bool ownFolder;

	public Session(string saveFolder = null, bool debug = false)
	{
		// Only a folder the session made itself is deleted on Dispose, so a given folder outlives
		// it for the next session.
		ownFolder = saveFolder == null;
		// A fresh folder per session keeps one test's saves away from the next.
		SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "cats-test-" + Guid.NewGuid().ToString("N"));
		Host = new Host(SaveFolder, debug);
		Host.Boot();
	}

	/// <summary>Runs the commands; answers what they printed (the screens asked for).</summary>
	public string Run(params string[] commands)
	{
		var output = new StringWriter();
		// One writer collects every command's output, in order.
		foreach (var command in commands) Host.Run(command, output);
		return output.ToString();
	}

	public string Screen() => Run("screen");

	public void Dispose()
	{
		Host.Quit();
		if (ownFolder && Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
	}
}
