using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoordinateTests
{
	[Fact]
	public void SquareCoordinateMapsIndexPuzzleAndCentredWorld()
	{
		var c = new SquareCoordinate { width = 4, height = 3, size = 0.5f };
		Assert.Equal(new Point(2, 1), c.IndexToPuzzle(6));
		Assert.Equal(6, c.PuzzleToIndex(new Point(2, 1)));
		// the grid is centred on the origin: cell (0,0) sits half a grid to the lower left
		Assert.Equal(new Vector3(-0.75f, -0.5f, 0), c.PuzzleToWorld(0, 0));
		Assert.Equal(new Point(3, 2), c.WorldToPuzzle(c.PuzzleToWorld(3, 2)));
		Assert.False(c.Contains(new Point(4, 0)));
		// the mirror offset (a world distance) moves the world position left, and WorldToPuzzle takes it back
		var board = new SquareCoordinate { width = 6, height = 4, size = 0.5f, MirrorValue = 1.4f };
		Assert.Equal(-2.65f, board.PuzzleToWorld(0, 0).x, 4);
		Assert.Equal(new Point(0, 3), board.WorldToPuzzle(board.PuzzleToWorld(0, 3)));
	}

	static List<BoardInfo> Tray(int w, int h)
	{
		var infos = new List<BoardInfo>();
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				infos.Add(new BoardInfo { point = new Point(x, y) });
		return infos;
	}

	[Fact]
	public void InitPositionFitsShapesWithAOneCellMargin()
	{
		BlocksCoordinate.coordinate = new BlockSquareCoordinate();
		var tray = BlocksCoordinate.coordinate.initCoordinate;
		tray.width = 5; tray.height = 3;
		List<BoardInfo> infos = Tray(5, 3);
		var check = new CheckVaildInitPosition();
		check.SetData(new byte[] { 0, 1, 9 }, 0);   // an L: (0,0) (1,0) (0,1) on the 9-wide board

		Assert.True(check.IsValidPosition(infos, new Point(0, 0)));
		Assert.False(check.IsValidPosition(infos, new Point(4, 0)));   // runs off the tray
		Assert.Equal(new Point(0, 0), check.PixBlockPosition(infos));

		check.SetInitValidPosition(infos, new Point(0, 0), true);
		Assert.Equal(0, infos.Find(i => i.point == new Point(1, 1)).index);   // the cell and its margin are taken
		var second = new CheckVaildInitPosition();
		second.SetData(new byte[] { 0 }, 1);
		Assert.False(second.IsValidPosition(infos, new Point(2, 0)));   // next to the L: inside its margin
		Assert.Equal(new Point(3, 0), second.PixBlockPosition(infos));

		var big = new CheckVaildInitPosition();
		big.SetData(new byte[] { 0, 1, 2, 3 }, 2);
		Assert.Equal(new Point(-100, -100), big.PixBlockPosition(infos));   // no spot
		check.SetInitValidPosition(infos, new Point(0, 0), false);
		Assert.Equal(new Point(0, 0), big.PixBlockPosition(infos));
	}
}
