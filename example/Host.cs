// The host: plays the Unity player's part (the build's scene list, the frame loop at a fixed 30 fps, the
// device's touch and keys) and the editor inspector's, driven by typed commands. Tests drive the same class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class Host
{
	public const float Dt = 1f / 30f;
	/// <summary>Frames run after a tap, key or drag, so the game can react (a third of a second).</summary>
	public int SettleFrames = 10;
	/// <summary>Frames a drag spends moving (0.4 s; the puzzle takes a press under 0.2 s for a tap).</summary>
	public int DragFrames = 12;
	public readonly TextWriter Out;

	public Host(TextWriter output = null) { Out = output ?? Console.Out; }

	public const string Usage = "commands: screen | tap METHOD [OBJECT] [ARG...] | drag X1 Y1 X2 Y2 [BUTTON] | click X Y [BUTTON] | "
		+ "key KEYCODE | set OBJECT FIELD VALUE | wait SECONDS | pause | resume | quit | alarms";

	/// <summary>The build's Unity scenes; no scene file exists, so these builders stand in for them.</summary>
	public static void RegisterScenes()
	{
		Player.Scenes["loading"] = () => new GameObject("Loading").AddComponent<LoadingHandler>();
		Player.Scenes["EmptyScene"] = () => new GameObject("EmptyScene").AddComponent<EmptyScene>();
		// the editor palette's check marks: one for "no colour", then one for each block colour
		Resources.ArrayLengths["EditDrawCtrl.colorObjs"] = 1 + BoxWidgetHandler.SquareBlockName.Length;
		Player.Scenes["play"] = () =>
		{
			var cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0, 0, -10);
			cam.AddComponent<Camera>().orthographicSize = 11.84f;
			cam.AddComponent<tk2dCamera>();
			var director = new GameObject("Director").AddComponent<Director>();
			director.dataPostfix = "";
			director.topOverlay = Resources.Load<GameObject>("TopOverlay");
		};
	}

	/// <summary>A fresh world (Player.Reset), the first scene loaded, and `seconds` of frames run.</summary>
	public void Start(string scene = "loading", float seconds = 1f)
	{
		Player.Reset();
		RegisterScenes();
		SceneManager.LoadScene(scene);
		Player.Run(seconds, Dt);
	}

	/// <summary>Runs commands until the input ends or the game quits; a game still running then quits.</summary>
	public void Run(TextReader input)
	{
		string line;
		// after a quit only `alarms` still runs (the schedule the device keeps once the game is gone)
		while ((line = input.ReadLine()) != null && (!Player.HasQuit || line.Trim() == "alarms")) Execute(line);
		if (!Player.HasQuit) Player.Quit();
	}

	/// <summary>Echoes and runs one command line; false once the game has quit.</summary>
	public bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return !Player.HasQuit;
		Out.WriteLine("> " + line);
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0].ToLowerInvariant())
			{
				case "screen": Out.Write(ScreenText()); break;
				case "tap": Tap(words[1], words.Skip(2).ToArray()); break;
				case "drag": Drag(ParseFloat(words[1]), ParseFloat(words[2]), ParseFloat(words[3]), ParseFloat(words[4]), words.Length > 5 ? int.Parse(words[5]) : 0); break;
				case "click": Click(ParseFloat(words[1]), ParseFloat(words[2]), words.Length > 3 ? int.Parse(words[3]) : 0); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
				case "set": Set(words[1], words[2], string.Join(" ", words.Skip(3))); break;
				case "wait": Wait(ParseFloat(words[1])); break;
				case "pause": Player.Pause(true); break;
				case "resume": Player.Pause(false); break;
				case "quit": Player.Quit(); break;
				case "alarms": PriveLio.Alarm.Print(); return !Player.HasQuit;
				default: Out.WriteLine(Usage); break;
			}
		}
		catch (IndexOutOfRangeException) { Out.WriteLine("missing argument; " + Usage); }
		catch (Exception e) { Out.WriteLine("error: " + e.Message); }
		if (Player.HasQuit) Out.WriteLine("(the game has quit)");
		return !Player.HasQuit;
	}

	static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	public void Frames(int n) { for (int i = 0; i < n && !Player.HasQuit; i++) Player.Step(Dt); }
	public void Wait(float seconds) { Player.Run(seconds, Dt); }

	// ---- what is on screen ----
	/// <summary>Every active object, depth first from the roots in creation order.</summary>
	public static List<GameObject> ActiveObjects()
	{
		var r = new List<GameObject>();
		foreach (GameObject g in Player.Objects) if (g.transform.parent == null) Walk(g, r);
		return r;
	}
	static void Walk(GameObject g, List<GameObject> r)
	{
		if (!g.activeInHierarchy) return;
		r.Add(g);
		for (int i = 0; i < g.transform.childCount; i++) Walk(g.transform.GetChild(i).gameObject, r);
	}
	/// <summary>The hierarchy path; among siblings of the same name the Nth is written NAME[N] (from 1).</summary>
	public static string PathOf(GameObject g)
	{
		Transform p = g.transform.parent;
		string seg = g.name;
		if (p != null)
		{
			int n = 0, k = 0;
			for (int i = 0; i < p.childCount; i++)
				if (p.GetChild(i).name == g.name) { n++; if (p.GetChild(i) == g.transform) k = n; }
			if (n > 1) seg += "[" + k + "]";
		}
		return p == null ? seg : PathOf(p.gameObject) + "/" + seg;
	}
	static bool Has<T>(GameObject g) { return g.GetComponents<T>().Length > 0; }

	/// <summary>The logical scene: the active object(s) carrying an IGameScene script.</summary>
	public static string SceneName()
	{
		string[] s = ActiveObjects().Where(Has<IGameScene>).Select(g => g.name).ToArray();
		return s.Length == 0 ? null : string.Join(", ", s);
	}
	/// <summary>Open popups (active objects carrying an IPopupWnd script), the top one last.</summary>
	public static List<GameObject> Popups()
	{
		List<GameObject> r = ActiveObjects().Where(Has<IPopupWnd>).ToList();
		GameObject top = null;
		try { top = Scene.CurrentPopup(); } catch (Exception) { }
		if (top != null && r.Remove(top)) r.Add(top);
		return r;
	}
	/// <summary>Where a tap goes by default: the top popup, else the scene.</summary>
	public static GameObject DefaultTarget() { return Popups().LastOrDefault() ?? ActiveObjects().LastOrDefault(Has<IGameScene>); }

	public string ScreenText()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + (SceneName() ?? "-"));
		List<GameObject> pops = Popups();
		sb.AppendLine("popups: " + (pops.Count == 0 ? "-" : string.Join(", ", pops.Select(p => p.name))));
		Camera cam = Camera.main;
		foreach (GameObject g in ActiveObjects())
		{
			sb.Append("  ").Append(PathOf(g));
			if (g.TryGetComponent(out tk2dBaseSprite sp) && !string.IsNullOrEmpty(sp.spriteName)) sb.Append("  sprite=").Append(sp.spriteName);
			if (g.TryGetComponent(out tk2dTextMesh tm) && !string.IsNullOrEmpty(tm.text)) sb.Append("  text=\"").Append(tm.text.Replace("\n", "\\n")).Append('"');
			if (cam != null)
			{
				Vector3 p = cam.WorldToScreenPoint(g.transform.position);
				sb.Append("  @(").Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y)).Append(')');
			}
			sb.AppendLine();
		}
		return sb.ToString();
	}

	/// <summary>An active object by path, else by name or path ending (one under the default target first).</summary>
	public static GameObject FindActive(string name) { return Pick(ActiveObjects(), name); }
	static GameObject Pick(List<GameObject> all, string name)
	{
		GameObject exact = all.FirstOrDefault(g => PathOf(g) == name);
		if (exact != null) return exact;
		List<GameObject> found = all.Where(g => g.name == name || PathOf(g).EndsWith("/" + name)).ToList();
		GameObject under = DefaultTarget();
		return found.FirstOrDefault(g => under != null && (PathOf(g) + "/").StartsWith(PathOf(under) + "/")) ?? found.FirstOrDefault();
	}

	// ---- what a player does ----
	/// <summary>What a tk2d button does: sends METHOD to OBJECT (or, when the first ARG names no object with that
	/// method, to the top popup, else the scene, or the first object under it that has the method).
	/// A tk2dUIItem parameter gets an item on an object named by its ARG; other ARGs are parsed by type.</summary>
	public void Tap(string method, params string[] args)
	{
		GameObject target = null;
		MonoBehaviour comp = null;
		MethodInfo m = null;
		if (args.Length > 0 && FindActive(args[0]) is GameObject g && (m = Receiver(g, method, out comp)) != null)
		{
			target = g;
			args = args.Skip(1).ToArray();
		}
		if (m == null)
		{
			target = DefaultTarget();
			if (target == null) throw new Exception("no popup or scene is open");
			foreach (GameObject x in ActiveObjects().Where(x => x == target || PathOf(x).StartsWith(PathOf(target) + "/")))
				if ((m = Receiver(x, method, out comp)) != null) { target = x; break; }
			if (m == null) throw new Exception("no " + method + " on " + PathOf(target) + " or under it");
		}
		// a button (not a scene or popup root) whose colliders are all off takes no touch: a locked level, a closed mode
		if (!Has<IGameScene>(target) && !Has<IPopupWnd>(target) && target.GetComponents<BoxCollider>() is BoxCollider[] cs && cs.Length > 0 && cs.All(c => !c.enabled))
			throw new Exception(PathOf(target) + " takes no taps (its collider is off)");
		var temp = new List<GameObject>();
		ParameterInfo[] ps = m.GetParameters();
		var values = new object[ps.Length];
		int k = 0;
		for (int i = 0; i < ps.Length; i++)
		{
			Type t = ps[i].ParameterType;
			if (typeof(tk2dUIItem).IsAssignableFrom(t))
			{
				string n = k < args.Length ? args[k++] : target.name;
				tk2dUIItem item = null;
				if (!(FindActive(n) is GameObject ig && ig.TryGetComponent(out item)))
				{
					var tg = new GameObject(n);
					temp.Add(tg);
					item = tg.AddComponent<tk2dUIItem>();
				}
				values[i] = item;
			}
			else if (k < args.Length) values[i] = Parse(args[k++], t);
			else if (ps[i].HasDefaultValue) values[i] = ps[i].DefaultValue;
			else values[i] = t.IsValueType ? Activator.CreateInstance(t) : null;
		}
		Out.WriteLine("tap " + comp.GetType().Name + "." + method + " on " + PathOf(target));
		try
		{
			if (m.Invoke(comp, values) is IEnumerator e) comp.StartCoroutine(e);
		}
		catch (TargetInvocationException e)
		{
			Player.Errors.Add(e.InnerException);
			Out.WriteLine("error: " + e.InnerException);
		}
		foreach (GameObject tg in temp) Object.Destroy(tg);
		Frames(SettleFrames);
	}

	static MethodInfo Receiver(GameObject g, string method, out MonoBehaviour comp)
	{
		foreach (MonoBehaviour c in g.GetComponents<MonoBehaviour>())
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method);
				if (m != null) { comp = c; return m; }
			}
		comp = null;
		return null;
	}

	static object Parse(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
		if (t == typeof(object)) return int.TryParse(s, out int i) ? i : bool.TryParse(s, out bool b) ? (object)b : s;
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Press at (x1,y1), move to (x2,y2) over DragFrames frames, release; screen pixels, button 0/1/2.</summary>
	public void Drag(float x1, float y1, float x2, float y2, int button = 0)
	{
		Input.mousePosition = new Vector3(x1, y1, 0);
		Input.SetMouseButton(button, true);
		Player.Step(Dt);
		for (int i = 1; i <= DragFrames; i++)
		{
			float t = (float)i / DragFrames;
			Input.mousePosition = new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0);
			Player.Step(Dt);
		}
		Input.SetMouseButton(button, false);
		Frames(1 + SettleFrames);
	}

	/// <summary>A press of one frame (a tap on the device).</summary>
	public void Click(float x, float y, int button = 0)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(button, true);
		Player.Step(Dt);
		Input.SetMouseButton(button, false);
		Frames(1 + SettleFrames);
	}

	/// <summary>Holds a key for one frame (Escape is the device's back key).</summary>
	public void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Player.Step(Dt);
		Input.SetKey(key, false);
		Frames(1 + SettleFrames);
	}

	/// <summary>What the inspector does: sets a field or property of a script on OBJECT (active first, else any),
	/// then runs a frame, as the editor keeps running while one edits.</summary>
	public void Set(string obj, string field, string value)
	{
		GameObject g = FindActive(obj) ?? Pick(Player.Objects, obj) ?? throw new Exception("no object " + obj);
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (Component c in g.GetComponents<Component>())
			for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t.GetField(field, all) is FieldInfo f) { f.SetValue(c, Parse(value, f.FieldType)); Report(c, field, f.GetValue(c)); return; }
				if (t.GetProperty(field, all) is PropertyInfo p && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType)); Report(c, field, p.GetValue(c)); return; }
			}
		throw new Exception("no field " + field + " on " + PathOf(g));
	}
	void Report(Component c, string field, object v)
	{
		Out.WriteLine(PathOf(c.gameObject) + " " + c.GetType().Name + "." + field + " = " + v);
		Frames(1);
	}
}
