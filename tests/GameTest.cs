// The tests' base: each test gets a fresh world (objects, PlayerPrefs in a file of its own, stand-ins,
// the framework's caches) and a host to drive the game as a player would. Tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected static readonly string Repo = FindRepo();
	protected readonly StringWriter Output = new StringWriter();
	protected readonly Host Host;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	string dataCopy;

	protected GameTest()
	{
		Directory.SetCurrentDirectory(Repo);
		PlayerPrefs.Path = prefs;
		Player.Reset();
		StandIns.Reset();
		PriveLio.Platform.Reset();
		Host = new Host(Output);
	}

	static string FindRepo()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "Game.slnx"))) d = Path.GetDirectoryName(d);
		return d;
	}

	/// <summary>Starts (or restarts, keeping PlayerPrefs) the game from its first scene.</summary>
	protected void Start(float seconds = 1f) { Host.Start("loading", seconds); }

	/// <summary>Runs host commands, one a line; returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		int from = Output.GetStringBuilder().Length;
		foreach (string c in commands) Host.Execute(c);
		return Output.ToString().Substring(from);
	}

	/// <summary>Works in a temporary copy of the data folder, as the editor writes into it.</summary>
	protected string UseDataCopy()
	{
		dataCopy = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(Path.Combine(Repo, "Assets"), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dataCopy, Path.GetRelativePath(Repo, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Directory.SetCurrentDirectory(dataCopy);
		return dataCopy;
	}

	protected static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }
	protected static T Find<T>() where T : Component { return Player.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy); }

	protected static T Item<T>(string path) where T : Component { return Host.FindActive(path).GetComponent<T>(); }
	protected static int Coins { get { return PriveLio.Wallet.GetItemCount("coin"); } }

	protected static PuzzleCtrl Puzzle { get { return Find<PuzzleCtrl>(); } }
	protected static BoxRootWidgetHandler Part(string name) { return Puzzle.gameObject.GetComponentsInChildren<BoxRootWidgetHandler>(true).Single(b => b.name == name); }
	protected static Vector3 ScreenOf(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

	/// <summary>Drags piece i from where it lies onto its hint copy's place. PuzzleCtrl.OnMouseDown lifts the piece
	/// off the finger at full size (centred over it, its bottom 1 unit above; in spin mode by the code's own cos/sin
	/// offsets, turned with the board), so the release point is the hint's place less that lift.</summary>
	protected void DragOnto(int i)
	{
		BoxRootWidgetHandler piece = Part("boxRoot" + i);
		Bounds b = Puzzle.GetBound(piece);
		float k = piece.transform.localScale.x;
		Vector3 min = (b.min - piece.transform.position) / k, mid = (b.center - piece.transform.position) / k;
		float a = Puzzle.transform.eulerAngles.z * Mathf.Deg2Rad;
		Vector3 bound = a == 0 ? new Vector3(mid.x, min.y - 1) : new Vector3(-(min.x + Mathf.Cos(-45f)), min.y + 1 + Mathf.Sin(-45f));
		var off = new Vector3(bound.x * Mathf.Cos(a) - bound.y * Mathf.Sin(a), bound.x * Mathf.Sin(a) + bound.y * Mathf.Cos(a));
		Vector3 from = ScreenOf(piece), to = Camera.main.WorldToScreenPoint(Part("boxHintRoot" + i).transform.position + off);
		Host.Drag(from.x, from.y, to.x, to.y);
	}

	protected void Solve()
	{
		for (int i = 0; i < Root.currentLevel.level.Length; i++) DragOnto(i);
		Host.Wait(2.5f);
	}

	public virtual void Dispose()
	{
		Directory.SetCurrentDirectory(Repo);
		File.Delete(prefs);
		if (dataCopy != null) Directory.Delete(dataCopy, true);
	}
}
