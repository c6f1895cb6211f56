// The level editor, driven as a designer drives it: the draw view by mouse drags, palette and keys,
// EditLevelConditions' fields by `set` and its buttons by `tap`. Each test works in a copy of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the level editor through GameTest's Run commands and then checks what was saved by
/// reading the package files back. OpenEditor must come first: it opens the editor on package
/// "pkg", and the draw view, EditDrawCtrl and the camera must exist before Paint or Cell can work.
/// Paint turns grid cells into screen points and sends a mouse drag. Package, Key and Covered
/// reduce a saved package to comparable values: piece keys, level numbers and covered cells. The
/// console is sent to a StringWriter for the whole test, so tests read logged output by noting its
/// length before a command.
/// </summary>
public class EditorTests : GameTest
{
	/// <summary>
	/// Tests take its length before a command and read only what follows, so earlier output from
	/// opening the editor is left out.
	/// </summary>
	readonly StringWriter log = new StringWriter();   // Debug.Log goes to the console
	/// <summary>
	/// Console.SetOut affects the whole process, so the original writer is kept here and put back
	/// in Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;

	public EditorTests() { Console.SetOut(log); }
	/// <summary>
	/// The console is restored before the base cleanup, so anything logged during that cleanup does
	/// not land in this test's log.
	/// </summary>
	public override void Dispose() { Console.SetOut(console); base.Dispose(); }

	/// <summary>
	/// Every save afterwards goes to "pkg", which Package("pkg") reads back; with draw set, a
	/// second OnClickEdit switches to the draw view.
	/// </summary>
	void OpenEditor(bool draw = false)
	{
		UseDataCopy();
		Start();
		Run("tap OnClickEdit", "set conditions packageName pkg");
		if (!draw) return;
		Run("tap OnClickEdit");
		// The toggle's OnClickLoadLevelDraw(levelIndex) throws on the new, empty package after the view has switched.
		Player.Errors.Clear();
	}

	/// <summary>Drags from cell (x1,y1) to (x2,y2) of the draw view's grid with a mouse button (0 paint, 1 erase, 2 lock).</summary>
	void Paint(int x1, int y1, int x2, int y2, int button = 0)
	{
		Vector3 a = Cell(x1, y1), b = Cell(x2, y2);
		// Invariant formatting keeps the decimal point as '.' whatever the machine's culture.
		Run(FormattableString.Invariant($"drag {a.x} {a.y} {b.x} {b.y} {button}"));
	}
	static Vector3 Cell(int x, int y)
	{
		// A grid cell's world position is the default coordinate's point plus the draw control's
		// local offset; the camera then maps that point to screen pixels for the drag.
		Vector3 w = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(x, y) + Find<EditDrawCtrl>().transform.localPosition;
		return Camera.main.WorldToScreenPoint(w);
	}

	static Data.Level[] Package(string name) { return JsonReader.Deserialize<Data.Level[]>(JsonFileSystem.Read(name + "_package")); }
	/// <summary>
	/// Only the pieces are serialized, so two levels match when their pieces match cell for cell,
	/// whatever their num.
	/// </summary>
	static string Key(Data.Level l) { return JsonWriter.Serialize(l.level); }
	static string Title() { return Find<EditSceneHandler>().title.text; }
	/// <summary>
	/// The levels must be numbered 0, 1, 2 and so on, in file order.
	/// </summary>
	static void AssertNumbered(Data.Level[] levels) { Assert.Equal(Enumerable.Range(0, levels.Length), levels.Select(l => l.num)); }

	/// <summary>The real pieces' cells as (x, y, colour), checked to lie inside the board and not to overlap.</summary>
	static List<(int x, int y, int c)> Covered(Data.Level l)
	{
		var r = new List<(int, int, int)>();
		// Only the first blockcount pieces are real; later entries in level are extra pieces that
		// hold no board cells.
		for (int i = 0; i < l.blockcount; i++)
			for (int j = 0; j < l.level[i].Length; j++)
				r.Add((l.level[i][j] % l.width, l.level[i][j] / l.width, l.color == null ? -1 : l.color[i][j]));
		Assert.All(r, p => Assert.True(p.Item2 < l.height));
		// No cell may appear twice, so pieces must not overlap.
		Assert.Equal(r.Count, r.Select(p => (p.Item1, p.Item2)).Distinct().Count());
		// The cells are sorted by x and then y to match the x-major sequences that the tests
		// build.
		return r.OrderBy(p => p.Item1).ThenBy(p => p.Item2).ToList();
	}

	[Fact]
	public void APackageNameTypedInLoadsThatPackageForTheLevelButtons()
	{
		OpenEditor();
		Run("set conditions packageName Classic_novice", "tap LoadLevel conditions 3");
		Assert.Equal("Level - 3", Title());
		Assert.Equal(20, Find<EditLevelConditions>().levelLength);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ABoardPaintedByDragsBecomesALevelCoveringExactlyTheDrawnCells()
	{
		OpenEditor(draw: true);
		Run("tap OnClickColorPalette 0");
		Paint(2, 4, 5, 4);
		Paint(2, 5, 5, 5);
		Run("key RightArrow");      // colour 1
		Paint(2, 6, 5, 6);
		Paint(2, 7, 5, 7);
		Paint(2, 8, 5, 8);
		Paint(2, 8, 5, 8, 1);       // erased again
		Paint(6, 4, 6, 4, 2);       // a locked cell
		// Four rows of four remain after row 8 is erased, giving 16 tiles; the locked cell is not
		// counted.
		Assert.Equal("Tile : 16", Find<EditSceneHandler>().currentTileCount.text);

		Run("set conditions isCustom true", "set conditions blockCount 3", "tap GeneratorLevel conditions 0");

		Data.Level level = Assert.Single(Package("pkg"));
		// The saved board is trimmed to the drawn area: x from 2 to 6 (counting the locked cell)
		// gives a width of 5, and y from 4 to 7 gives a height of 4.
		Assert.Equal((5, 4), (level.width, level.height));
		var drawn = from x in Enumerable.Range(0, 4) from y in Enumerable.Range(0, 4) select (x, y, y < 2 ? 0 : 1);
		Assert.Equal(drawn, Covered(level));
		// The locked cell lies at local (4, 0), so its index is 0 * 5 + 4 = 4.
		Assert.Equal(new byte[] { 4 }, level.hinder);
		Assert.Equal("Level - 1", Title());
		Assert.Equal(3, Find<PuzzleCtrl>().gameObject.GetComponentsInChildren<BoxRootWidgetHandler>().Count(b => b.name.StartsWith("boxRoot")));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void GeneratorLevelFillsADrawnBoardWithItsColours()
	{
		UseDataCopy();
		// as the editor passes a drawing: board[x][y] 0 to fill, -1 outside, -2 locked; a colour for each cell
		int[][] board = new int[4][], colors = new int[4][];
		for (int x = 0; x < 4; x++) { board[x] = new int[5]; colors[x] = Enumerable.Range(x * 5, 5).ToArray(); }
		board[3][4] = -1;
		board[0][4] = -2;

		new EditGenerator().GeneratorLevel("drawn", 3, 5, 5, 5, 5, 4, 6, 4, 999, false, false, true, 2, true, board, colors, false, false, false);

		Data.Level[] levels = Package("drawn");
		Assert.Equal(3, levels.Length);
		// 18 cells: the 20 on the board minus the outside cell and the locked one; each cell's
		// colour is x * 5 + y, as set above.
		var cells = from x in Enumerable.Range(0, 4) from y in Enumerable.Range(0, 5) where board[x][y] == 0 select (x, y, x * 5 + y);
		Assert.All(levels, l =>
		{
			Assert.Equal((4, 5, 4), (l.width, l.height, l.blockcount));
			Assert.Equal(cells, Covered(l));
			// The locked cell board[0][4] has index 0 + 4 * 4 = 16 at width 4.
			Assert.Equal(new byte[] { 16 }, l.hinder);
			// the two fake pieces carry the colours of the cells they name
			Assert.Equal(6, l.level.Length);
			for (int i = 4; i < 6; i++)
				Assert.Equal(l.level[i].Select(c => c % 4 * 5 + c / 4), l.color[i].Select(c => (int)c));
		});
	}

	[Fact]
	public void RandomLevelsCarryNoColoursEvenAfterADrawnBoard()
	{
		OpenEditor(draw: true);
		Run("tap OnClickColorPalette 5");
		Paint(0, 0, 7, 0);
		Run("set conditions isCustom true", "set conditions blockCount 2", "set conditions maxBlockTile 4", "tap GeneratorLevel conditions 0");
		// then boards of the editor's own: the whole grid grown at random, and 5 x 5 boards
		Run("set conditions isCustom false", "set conditions levelCount 2", "set conditions blockCount 5", "set conditions maxBlockTile 6",
			"tap RandomGeneratorLevel conditions 1", "tap GeneratorLevel conditions 3");

		Data.Level[] levels = Package("pkg");
		Assert.Equal(5, levels.Length);
		// The first level comes from the drawn line of 8 cells in palette colour 5.
		Assert.Equal(Enumerable.Repeat(5, 8), Covered(levels[0]).Select(p => p.c));
		foreach (Data.Level l in levels.Skip(1))
		{
			Assert.Null(l.color);
			Assert.Equal(5, l.blockcount);
			Assert.All(l.level, p => Assert.InRange(p.Length, 4, 6));
			Assert.Equal(l.level.Sum(p => p.Length), Covered(l).Count);
		}
		// Levels 3 and 4 are the 5 x 5 boards, each covered in full.
		Assert.All(levels.Skip(3), l => Assert.Equal(25, Covered(l).Count));
		Assert.Equal("Level - 4", Title());
		Assert.Empty(Player.Errors);

		// 34 pieces of 4 to 6 cells about fill the editor's 13 x 13 grid: attempts whose last pieces are boxed in are not saved
		new EditGenerator().RandomGeneratorLevel("crowded", 10, 4, 6, 34, false, 0, 999, false, false, false);
		Data.Level[] crowded = Package("crowded");
		Assert.Equal(10, crowded.Length);
		Assert.All(crowded, l => Assert.All(l.level, p => Assert.InRange(p.Length, 4, 6)));
	}

	[Fact]
	public void InsertUpdateSwapAndDeleteKeepNumAtThePosition()
	{
		OpenEditor();
		Run("set conditions levelCount 3", "tap GeneratorLevel conditions 0", "set conditions levelCount 1");
		string[] k = Package("pkg").Select(Key).ToArray();

		// Inserting at position 2 puts the new level at index 1, with the three old ones in order
		// around it.
		Run("tap AddGeneratorLevel conditions 2");
		Data.Level[] levels = Package("pkg");
		AssertNumbered(levels);
		Assert.Equal(new[] { k[0], k[1], k[2] }, levels.Where((l, i) => i != 1).Select(Key));
		string added = Key(levels[1]);

		// The update replaces position 3, which held k[1].
		Run("tap UpdateLevel conditions 3");
		levels = Package("pkg");
		string updated = Key(levels[2]);
		Assert.Equal(new[] { k[0], added, updated, k[2] }, levels.Select(Key));
		Assert.NotEqual(k[1], updated);

		// Positions 1 and 4 swap, and the numbers are rewritten to follow.
		Run("tap ChangeLevel conditions 1 4");
		levels = Package("pkg");
		AssertNumbered(levels);
		Assert.Equal(new[] { k[2], added, updated, k[0] }, levels.Select(Key));

		// Deleting position 2 removes the inserted level, and the title follows the selected
		// position.
		Run("tap DeleteLevel conditions 2");
		levels = Package("pkg");
		AssertNumbered(levels);
		Assert.Equal(new[] { k[2], updated, k[0] }, levels.Select(Key));
		Assert.Equal("Level - 2", Title());

		Run("tap DeleteLevel conditions 3", "tap DeleteLevel conditions 1", "tap DeleteLevel conditions 1");   // the last one left
		Assert.Empty(Package("pkg"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void SplitThenMergeGivesBackTheSameLevels()
	{
		OpenEditor();
		Run("set conditions levelCount 3", "tap GeneratorLevel conditions 0");
		// The raw text is kept so that the merge result can be compared character for character.
		string before = File.ReadAllText("Assets/Data/text/pkg_package.txt");

		Run("tap SplitPackage conditions", "tap DeleteLevel conditions 1", "tap DeleteLevel conditions 1");
		// The split files stay in the folder after the deletions, while the package itself holds
		// one level.
		Assert.Equal(3, Directory.GetFiles("Assets/Data/text/pkg").Length);
		Assert.Single(Package("pkg"));

		Run("set conditions mergePackageName pkg", "tap MergePackage conditions");
		Assert.Equal(before, File.ReadAllText("Assets/Data/text/pkg_package.txt"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void PortingCopiesTheNamedLevelsIntoANewPackage()
	{
		OpenEditor();
		Run("set conditions levelCount 3", "tap GeneratorLevel conditions 0");
		Data.Level[] from = Package("pkg");

		// The levels are named by index, in the order given, so the new package holds level 2 and
		// then level 0, renumbered from 0.
		Run("set conditions portingPackage ported", "set conditions porting pkg_2,pkg_0", "tap Porting conditions");
		Data.Level[] ported = Package("ported");
		Assert.Equal(new[] { Key(from[2]), Key(from[0]) }, ported.Select(Key));
		AssertNumbered(ported);
	}

	[Fact]
	public void OverlapChecksLogEqualLevelsAndLevelsWithEqualPieces()
	{
		OpenEditor(draw: true);
		Paint(0, 0, 7, 0);   // a line of 8: two straight pieces of 4, in one order or the other
		Run("set conditions isCustom true", "set conditions blockCount 2", "set conditions maxBlockTile 4", "set conditions levelCount 3",
			"tap GeneratorLevel conditions 0");
		string[] k = Package("pkg").Select(Key).ToArray();
		int from = log.GetStringBuilder().Length;

		Run("tap OverlapCheck conditions", "set conditions overlapBlockCount 0", "tap PackageOverlapBlockCheck conditions");

		string[] lines = log.ToString().Substring(from).Split('\n').Select(s => s.Trim()).Where(s => s != "").ToArray();
		// Each equal pair is listed in both orders, matching the overlap check's "i : j" lines;
		// the package check's line follows them.
		var pairs = (from i in Enumerable.Range(0, 3) from j in Enumerable.Range(0, 3) where i != j && k[i] == k[j] select i + " : " + j).ToArray();
		// Three levels share only two possible piece orders, so at least two of them are equal.
		Assert.NotEmpty(pairs);   // three levels, two possible orders
		Assert.Equal(pairs.Append("1, 2, 3,"), lines);
	}

	[Fact]
	public void ArrowKeysStepThroughThePaletteAndStopAtItsLastColour()
	{
		OpenEditor(draw: true);
		GameObject[] checks = Find<EditDrawCtrl>().colorObjs;
		Run("tap OnClickColorPalette 22", "key RightArrow", "key RightArrow");
		// Starting at 22, two steps right reach 24, and only that colour's check is shown.
		Assert.Equal(new[] { 24 }, Enumerable.Range(0, checks.Length).Where(i => checks[i].activeSelf));
		Paint(0, 0, 0, 0);
		Run("key LeftArrow");
		Paint(1, 0, 1, 0);
		string[] sprites = Find<EditDrawCtrl>().boardBg.GetComponentsInChildren<tk2dSprite>().Select(s => s.spriteName).ToArray();
		Assert.Equal(new[] { BoxWidgetHandler.SquareBlockName[23], BoxWidgetHandler.SquareBlockName[22] }, sprites);
	}

	[Fact]
	public void RandomDrawGrowsAConnectedBoardOfTheAskedSizeAndReSetClearsIt()
	{
		OpenEditor(draw: true);
		Run("set conditions maxBlockTile 4", "set conditions blockCount 3", "tap LoadRandomDraw conditions");
		Assert.Equal("Tile : 12", Find<EditSceneHandler>().currentTileCount.text);   // room for 3 pieces of 4, the centre among them

		int from = log.GetStringBuilder().Length;
		Run("tap ClickBoardInfo");   // logs the drawn board's rows, 0 a cell, -1 none
		// The first logged line is skipped; each later line is one board row of space-separated
		// values.
		string[][] rows = log.ToString().Substring(from).Split('\n').Skip(1).Select(r => r.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(r => r.Length > 0).ToArray();
		var cells = new HashSet<(int, int)>(from y in Enumerable.Range(0, rows.Length) from x in Enumerable.Range(0, rows[y].Length) where rows[y][x] == "0" select (x, y));
		var reached = new HashSet<(int, int)> { cells.First() };
		// Flood fill from any drawn cell over its four neighbours; reaching all 12 cells shows the
		// board is connected.
		for (var todo = new Queue<(int x, int y)>(reached); todo.Count > 0;)
		{
			var (x, y) = todo.Dequeue();
			foreach (var n in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
				if (cells.Contains(n) && reached.Add(n)) todo.Enqueue(n);
		}
		Assert.Equal(12, reached.Count);
		Run("set conditions isCustom true", "tap GeneratorLevel conditions 0");
		Assert.Equal(12, Covered(Assert.Single(Package("pkg"))).Count);

		Run("tap ReSet");
		Assert.Equal("Tile : 0", Find<EditSceneHandler>().currentTileCount.text);
		// 50 pieces of up to 4 cells is 200, more than the 169 cells of the 13 x 13 grid, so the
		// whole grid is drawn.
		Run("set conditions blockCount 50", "tap LoadRandomDraw conditions");   // more than the 13 x 13 grid holds
		Assert.Equal("Tile : 169", Find<EditSceneHandler>().currentTileCount.text);
		Assert.Empty(Player.Errors);
	}
}
