// The start's host: the commands of shared/DESIGN.md over the engine stand-in and the boot scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Host
{
	/// <summary>
	/// One frame of game time; a second of waiting is 30 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;

	/// <summary>A new run in the save folder; debug: the debug switch of a development build (DebugMgr.IsOn).</summary>
	public Host(string saveFolder, bool debug = false)
	{
		Engine.Reset();
		DebugMgr.IsOn = debug;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;	// the device starts online
		// A null folder means a "save" folder beside the program.
		Application.persistentDataPath = saveFolder ?? Path.Combine(AppContext.BaseDirectory, "save");
	}

	public void Boot()
	{
		BootScene.Build();
		// 30 frames give the scene one second of game time to start.
		Frames(30);
	}

	public void Frames(int n)
	{
		// Stops early once the application quits, so no frame runs after that.
		for (int i = 0; i < n && !Application.isQuitting; i++) Engine.Step(FrameTime);
	}

	/// <summary>Runs one command line; false when the program is to stop.</summary>
	public bool Run(string line, TextWriter output)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		int space = line.IndexOf(' ');
		// The command is the text before the first space; the trimmed rest is its argument, empty
		// when there is none.
		string command = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "tap": Tap(arg, output); break;
			case "key":
				if (Enum.TryParse(arg, true, out KeyCode key)) { Input.Key(key); Frames(2); }
				else output.WriteLine("key: unknown key " + arg);
				break;
			case "type": TouchScreenKeyboard.Type(arg); Frames(2); break;
			case "wait":
				// Rounds up to whole frames: 0.5 s is 15 frames and 0.01 s is one; zero or a
				// negative time runs none.
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Frames((int)Math.Ceiling(seconds / FrameTime));
				else output.WriteLine("wait: not a number " + arg);
				break;
			// Only "on" pauses; any other argument resumes.
			case "pause": Engine.Broadcast("OnApplicationPause", arg == "on"); Frames(1); break;
			// Only "off" goes offline; any other argument comes back online.
			case "net": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; Frames(1); break;
			case "screen": output.Write(Screen()); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + command); break;
		}
		// False once a command has made the application quit.
		return !Application.isQuitting;
	}

	public void Quit()
	{
		Engine.Broadcast("OnApplicationQuit", null);
		Application.Quit();
	}

	/// <summary>Finds the active object at PATH: its name, or the last names of its path joined with '/'; PATH#N the
	/// N-th (from 1) of the active objects there.</summary>
	public static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#'), n = 1;
		// A '#' at the start, or one not followed by a number, stays part of the name.
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int nth)) { n = nth; path = path.Substring(0, hash); }
		var parts = path.Split('/');
		// Matches the tail of the path, so "A/B" finds Root/A/B; a path with more parts than the
		// object's never matches.
		var found = Engine.Live().Where(g => g.activeInHierarchy && PathOf(g).Split('/').Reverse().Take(parts.Length).Reverse().SequenceEqual(parts)).ToList();
		// Objects with a collider, which a tap can hit, come first; N counts among all objects
		// only when none has one.
		var tappable = found.Where(g => g.GetComponent<Collider>() != null).ToList();
		// An N of zero or less, or past the end, gives null.
		return (tappable.Count > 0 ? tappable : found).ElementAtOrDefault(n - 1);
	}

	public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

	/// <summary>A touch at the object's place on the screen, fed through Input so that InputManager's ray-cast takes it.</summary>
	void Tap(string path, TextWriter output)
	{
		var g = Find(path);
		if (g == null) { output.WriteLine("tap: no active object " + path); return; }
		var camera = Camera.main;
		var collider = g.GetComponent<Collider>();
		Vector3 at = collider != null ? collider.bounds.center : g.transform.position;
		// Without a main camera the world point is used as the screen point.
		Input.Press(camera != null ? camera.WorldToScreenPoint(at) : at);
		Frames(1);
		// The release falls a frame after the press, so the two never land in the same frame.
		Input.Release();
		Frames(2);
	}

	/// <summary>The current menu, then every active label's path and text.</summary>
	public static string Screen()
	{
		var text = new System.Text.StringBuilder();
		var current = MenuSystem.Instance()?.curMenu;
		text.AppendLine("menu: " + (current != null ? current.name : "none"));
		foreach (var g in Engine.Live().Where(g => g.activeInHierarchy))
			foreach (var label in g.GetComponents<exSpriteFont>())
				if (label.text.Length > 0) text.AppendLine(PathOf(g) + ": " + label.text);
		return text.ToString();
	}
}
