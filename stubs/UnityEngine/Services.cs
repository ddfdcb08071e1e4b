// Stand-in for the Unity engine (UnityEngine): time, input fed by the host, the application and its save folder,
// PlayerPrefs kept in a file there, Resources answering what the host registered, the log, the device and the keyboard.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { timeScale = 1; fixedDeltaTime = 0.02f; deltaTime = unscaledDeltaTime = time = 0; frameCount = 0; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	/// <summary>Mouse and keys as the host feeds them: a press or key counts as "down" for the frame that follows.</summary>
	public static class Input
	{
		static bool down, up, held;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; }
		/// <summary>
		/// Only button 0 is ever reported, so any other button reads false in this stub, while
		/// Unity also tracks the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		public static void Press(Vector3 position) { mousePosition = position; down = true; held = true; }
		public static void Release() { up = true; held = false; }
		public static void Key(KeyCode key) => keys.Add(key);
		internal static void EndFrame() { down = up = false; keys.Clear(); }
		internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string saveFolder;
		/// <summary>The save folder: set by the host; by default a folder "save" beside the program.</summary>
		public static string persistentDataPath
		{
			get { if (saveFolder == null) persistentDataPath = Path.Combine(AppContext.BaseDirectory, "save"); return saveFolder; }
			set { saveFolder = value; Directory.CreateDirectory(value); PlayerPrefs.Load(); }
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>
		/// The platform is always Android in this stub, whatever the machine, while Unity reports
		/// the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>The host switches the network off and on with the setter (the device's state).</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isQuitting { get; private set; }
		/// <summary>
		/// The address is only logged in this stub, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() { isQuitting = true; PlayerPrefs.Save(); }
		internal static void ResetQuit() => isQuitting = false;
	}

	/// <summary>PlayerPrefs: a JSON file PlayerPrefs.json in the save folder, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static bool ready;
		static void Ensure() { if (!ready) { var folder = Application.persistentDataPath; } }
		internal static void Load()
		{
			ready = true;
			var f = File;
			values = System.IO.File.Exists(f) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(f)) : new Dictionary<string, object>();
		}
		public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(values));
		static void Set(string key, object v) { values[key] = v; Save(); }
		public static void SetInt(string key, int v) { Ensure(); Set(key, (long)v); }
		public static void SetFloat(string key, float v) { Ensure(); Set(key, (double)v); }
		public static void SetString(string key, string v) { Ensure(); Set(key, v); }
		public static int GetInt(string key, int def = 0) { Ensure(); return values.TryGetValue(key, out var v) && v is long l ? (int)l : def; }
		public static float GetFloat(string key, float def = 0) { Ensure(); return values.TryGetValue(key, out var v) && (v is double || v is long) ? Convert.ToSingle(v) : def; }
		public static string GetString(string key, string def = "") { Ensure(); return values.TryGetValue(key, out var v) && v is string s ? s : def; }
		public static bool HasKey(string key) { Ensure(); return values.ContainsKey(key); }
		public static void DeleteKey(string key) { Ensure(); values.Remove(key); Save(); }
		public static void DeleteAll() { Ensure(); values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	/// <summary>Resources.Load answers what the host registered under a path: an asset, or a builder called on the first Load.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static void Register(string path, Func<Object> build) { builders[path] = build; loaded.Remove(path); }
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			if (!loaded.TryGetValue(path, out var o) || o == null)
			{
				if (!builders.TryGetValue(path, out var build)) build = () => TextFile(path);
				loaded[path] = o = Engine.BuildAsset(build);
			}
			return type.IsInstanceOfType(o) ? o : o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}
		// Unity's Resources folders: a text file Resources/PATH.(txt|json|xml|bytes) beside the program is a TextAsset.
		static Object TextFile(string path)
		{
			foreach (var ext in new[] { ".txt", ".json", ".xml", ".bytes" })
			{
				var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (System.IO.File.Exists(f)) return new TextAsset(System.IO.File.ReadAllText(f)) { name = Path.GetFileName(path) };
			}
			Debug.LogWarning("Resources.Load: nothing at " + path);
			return null;
		}
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		/// <summary>
		/// Both unload methods have empty bodies in this stub, while Unity frees the assets.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		public static void UnloadUnusedAssets() { }
		internal static void Reset() => loaded.Clear();
	}

	public static class Debug
	{
		/// <summary>Debug.Log lines go to standard error when the environment variable UNITY_LOG is set.</summary>
		public static bool Verbose = Environment.GetEnvironmentVariable("UNITY_LOG") != null;
		public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
		/// <summary>
		/// Warnings pass through Log's Verbose check, so they are silent without UNITY_LOG in this
		/// stub, while Unity always prints them.
		/// </summary>
		public static void LogWarning(object message) => Log("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e)
		{
			Engine.Exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.MachineName.ToLowerInvariant() + "-stand-in";
		public static string operatingSystem => "Android OS (stand-in)";
		public static string deviceModel => "stand-in device";
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// <summary>The on-screen keyboard: the host's "type TEXT" writes into the open keyboard and closes it.</summary>
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current { get; private set; }
		public static bool hideInput { get; set; }
		public string text;
		public bool active;
		/// <summary>
		/// Only the text argument is used and every other argument is ignored in this stub, while
		/// Unity uses them to set the keyboard's layout and behaviour.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
			=> current = new TouchScreenKeyboard { text = text, active = true };
		public static void Type(string text)
		{
			if (current == null) return;
			current.text = text; current.active = false;
		}
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() => 0;
	}
}
