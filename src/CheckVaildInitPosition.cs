/*
 * Finds where a block shape fits on a list of BoardInfo cells, then marks or clears those cells.
 * SetData must run first: it turns the block's byte cell indices into grid points using the 9-wide
 * board coordinate. Placement shifts the shape so that its first point lands on the given root
 * point. Marking a cell also claims its eight neighbours, which keeps a one-cell gap between
 * blocks.
 */
using System.Collections.Generic;

public class CheckVaildInitPosition
{
	public byte[] subBlock;
	public List<Point> points = new List<Point>();
	private int rootIndex;
	
	public void SetData(byte[] _subBlock, int _index)
	{
		points.Clear();
		
		subBlock = _subBlock;
		rootIndex = _index;
		
		for (int i=0; i<subBlock.Length; i++)
		{
			// On the 9-wide board, index 20 becomes (2,2).
			Point point = BlocksCoordinate.coordinate.coordinate.IndexToPuzzle(subBlock[i]);
			points.Add(point);
		}
	}
	
	public bool IsValidPosition(List<BoardInfo> boardInfos, Point currentRootPoint)
	{
		for (int i=0; i<points.Count; i++)
		{
			Point gapPoint;
			int itemIndex = GetItemIndex(out gapPoint, boardInfos, currentRootPoint, i);
			
			// A shifted point with no matching BoardInfo lies off the board, so the fit fails.
			if (itemIndex < 0)
			{
				return false;
			}
			
			// A cell that is already claimed, by a block or as a block's neighbour, rejects the
			// fit.
			if (boardInfos[itemIndex].index >= 0)
			{
				return false;
			}
		}
		
		return true;
	}
	
	private int GetItemIndex(out Point gapPoint, List<BoardInfo> boardInfos, Point currentRootPoint, int index)
	{
		// Translates the shape so its first point lands on the root. For example, points
		// (2,2),(3,2) with root (0,5) give an offset of (-2,3) and cells (0,5),(1,5).
		int gapIndexXPoint = currentRootPoint.x - points[0].x;
		int gapIndexYPoint = currentRootPoint.y - points[0].y;
		gapPoint = new Point(points[index].x + gapIndexXPoint, points[index].y + gapIndexYPoint);
		
		Point myPoint = new Point(gapPoint.x, gapPoint.y);
		// A linear search over all cells for each point, matching by grid point.
		int itemIndex = boardInfos.FindIndex(delegate(BoardInfo item) { return item.point == myPoint; });
		
		return itemIndex;
	}
	
	/// <summary>
	/// When isSet is true, it writes rootIndex to each cell and its existing neighbours; when
	/// false, it writes -1 to them, whichever block had claimed them.
	/// </summary>
	public void SetInitValidPosition(List<BoardInfo> boardInfos, Point currentRootPoint, bool isSet)
	{
		for (int i=0; i<points.Count; i++)
		{
			Point gapPoint;
			int itemIndex = GetItemIndex(out gapPoint, boardInfos, currentRootPoint, i);
		
			if (itemIndex >= 0)
			{
				boardInfos[itemIndex].index = (isSet) ? rootIndex : -1;
				List<Point> neighborPoints = GetSquareNeighborPoints(gapPoint);
				
				for (int j = 0; j < neighborPoints.Count; ++j)
				{
					int indexPlacedNext = boardInfos.FindIndex(delegate(BoardInfo item) { return item.point == neighborPoints[j]; });
					if (indexPlacedNext >= 0)
					{
						boardInfos[indexPlacedNext].index = (isSet) ? rootIndex : -1;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Scans the initial layout grid row by row from y = 0 and, within each row, from x = 0,
	/// returning the first root that fits. It only tests positions and marks nothing. It returns
	/// (-100,-100) when no position fits.
	/// </summary>
	public Point PixBlockPosition(List<BoardInfo> boardInfos)
	{
		for (int y = 0; y < BlocksCoordinate.coordinate.initCoordinate.height; ++y)
		{
			for (int x = 0; x < BlocksCoordinate.coordinate.initCoordinate.width; ++x)
			{
				if (IsValidPosition(boardInfos, new Point(x, y)))
				{
					return new Point(x, y);
				}
			}
		}
		
		return new Point(-100, -100);
	}
	
	private List<Point> GetSquareNeighborPoints(Point point)
	{
		return new List<Point> {
			new Point( point.x-1, point.y ),
			new Point( point.x+1, point.y ),
			new Point( point.x, point.y+1 ),
			new Point( point.x, point.y-1 ),
			new Point( point.x-1, point.y-1 ),
			new Point( point.x-1, point.y+1 ),
			new Point( point.x+1, point.y-1 ),
			new Point( point.x+1, point.y+1 )
		};
	}
}
