// Stand-in for Unity's runtime services: Time (advanced by Player.Step), Input (set by the host), Screen,
// Application, Handheld, SceneManager, Debug (to the console) and PlayerPrefs (a JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		public static float time { get { return (float)timeD; } }
		public static float realtimeSinceStartup { get { return (float)timeD; } }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) { deltaTime = dt; timeD += dt; frameCount++; }
		internal static void Reset() { timeD = 0; deltaTime = 0; frameCount = 0; }
	}

	/// <summary>A mouse-and-keyboard device whose state the host sets (SetKey, SetMouseButton, mousePosition)
	/// between frames. Down/Up read true during the first frame after the change. There is no touch screen.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !prev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && prev.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		// stand-in setters (the host's hand on the device)
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		internal static void EndFrame() { prev = new HashSet<KeyCode>(held); }
		internal static void Reset() { held.Clear(); prev.Clear(); mousePosition = Vector3.zero; multiTouchEnabled = true; }
	}

	public static class Screen
	{
		public static int width = 640, height = 1136;
	}

	public static class Application
	{
		public static void Quit() { Player.Quit(); }
		public static AsyncOperation LoadLevelAsync(string name) { Player.LoadScene(name); return new AsyncOperation(); }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANG"), out SystemLanguage language) && Enum.IsDefined(language) ? language : SystemLanguage.English;
		public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }
		public static void CaptureScreenshot(string filename) { Debug.Log("[screenshot] " + filename + " not taken: nothing is rendered here"); }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { Debug.Log("[handheld] activity indicator on"); }
		public static void StopActivityIndicator() { Debug.Log("[handheld] activity indicator off"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Str(message)); }
		public static void LogError(object message) { Console.WriteLine("[error] " + Str(message)); }
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
	}

	/// <summary>Kept in a JSON file: PlayerPrefs.Path, else env PLAYERPREFS_PATH, else "PlayerPrefs.json" in the
	/// working directory. Changes are written at the end of each frame, on Save and on quit; deleting the file
	/// (before Player.Reset) gives a fresh install.</summary>
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, object> data;
		static bool dirty;

		public static string Path
		{
			get { return path ?? Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json"; }
			set { path = value; Reload(); }
		}
		static Dictionary<string, object> Entries { get { if (data == null) Load(); return data; } }
		static void Load()
		{
			data = new Dictionary<string, object>();
			dirty = false;
			if (!File.Exists(Path)) return;
			try
			{
				foreach (JProperty p in JObject.Parse(File.ReadAllText(Path)).Properties())
					data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)(long)p.Value
						: p.Value.Type == JTokenType.Float ? (object)(float)(double)p.Value : (string)p.Value;
			}
			catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + Path + ": " + e.Message); }
		}
		internal static void Reload() { data = null; dirty = false; }
		internal static void Flush() { if (dirty) Save(); }

		public static bool HasKey(string key) { return Entries.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return Entries.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Entries.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Entries[key] = value; dirty = true; }
		public static void SetString(string key, string value) { Entries[key] = value ?? ""; dirty = true; }
		public static void Save()
		{
			if (data == null) return;
			var o = new JObject();
			foreach (var kv in data) o[kv.Key] = JToken.FromObject(kv.Value);
			string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path, o.ToString(Formatting.Indented));
			dirty = false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads a scene of Player.Scenes at the end of the current frame (at once outside a frame).</summary>
		public static void LoadScene(string sceneName) { Player.LoadScene(sceneName); }
	}
}
