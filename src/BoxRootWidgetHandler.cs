/*
 * Builds and manages one multi-cell block. SetData turns each byte of subBlock into a puzzle point
 * through the shared coordinate, reuses or creates one BoxWidgetHandler per cell, and then picks a
 * pivot cell. Placement works on a list of BoardInfo in which an index of -1 is empty and an index
 * of 0 or more is occupied by the block with that rootIndex. Every placement method shifts the
 * block so that points[0] lands on the given root point. IsValidPosition is meant to gate
 * SetValidPosition, and RemoveLastPosition frees an earlier placement.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;

public class BoxRootWidgetHandler : MonoBehaviour, IWidget
{
	[HideInInspector] //생성된 블록
	public byte[] subBlock;

    [HideInInspector] //색
    public byte[] color;

	[HideInInspector] //힌트사용
	public bool usedHint;

	[HideInInspector] //생성각 위치 삭제
	public List<BoxWidgetHandler> boxWidgets = new List<BoxWidgetHandler>();

    [HideInInspector] 
    public BoxWidgetHandler rotateRoot;

	[HideInInspector] 
	public bool isSet;

	[HideInInspector]
	public bool isPermitClick = true;

	[HideInInspector]
	public int rootIndex = -1;

	/// <summary>
	/// Puzzle coordinates of each cell, in the same order as boxWidgets; points[0] is the anchor
	/// for every placement offset.
	/// </summary>
	public List<Point> points = new List<Point>(); //좌표들

	private BlockType blockType;
	private int colorIndex;
	private GameObject parent;

	//초기 정보들 세팅
	public void SetData(GameObject _parent, byte[] _subBlock, byte[] _color, int _index, int _colorIndex, BlockType _blockType)
	{
		Debugger.Assert(_parent != null, "BoxRootWidgetHandler _parent != null");
		Debugger.Assert(_subBlock != null, "BoxRootWidgetHandler _subBlock != null");
		Debugger.Assert(colorIndex >= 0, "BoxRootWidgetHandler colorIndex >= 0");

		points.Clear();

		usedHint = false;
		rootIndex = _index;
		subBlock = _subBlock;
		color = _color;
		parent = _parent;
		isSet = false;
		isPermitClick = true;
		blockType = _blockType;
		colorIndex = _colorIndex;

		// Counts the cells filled so far; widgets past this count are leftovers from a larger
		// earlier block and are destroyed by ClearBox(index) after the loop.
		int index = 0;
		for(int i=0;i<subBlock.Length;i++)
		{	
			Point point = BlocksCoordinate.coordinate.coordinate.IndexToPuzzle(subBlock[i]);
			Vector3 position = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(point.x, point.y);
			position.z = -2f;

			points.Add(point);

			if(boxWidgets.Count-1 < index)
			{
				BoxWidgetHandler boxWidget = Widget.Create<BoxWidgetHandler>();
				boxWidgets.Add(boxWidget);
			}

			// Parenting to parent first means localPosition is set in the board's space;
			// re-parenting to this transform afterwards keeps that world placement, because
			// Unity's parent setter preserves world position.
			boxWidgets[index].transform.parent = parent.transform;
			boxWidgets[index].transform.localPosition = position;
			boxWidgets[index].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.coordinate.size;
			// The tag is set before SetData because BoxWidgetHandler.DoDataExchange zeroes the
			// collider of any cell not tagged _box, so only NORMAL cells stay clickable.
			boxWidgets[index].tag = blockType == BlockType.NORMAL ? "_box" : "Untagged";

            // Without a color array every cell uses palette entry colorIndex; otherwise color[i]
            // picks each cell's color.
            if(color == null)
            {
                boxWidgets[index].SetData(colorIndex, -1, blockType);
            }
            else
            {
                boxWidgets[index].SetData(colorIndex, color[i], blockType);
            }

			boxWidgets[index].transform.parent = transform;

			index++;
		}

		ClearBox(index);
		SetOutline(false);
		SetRotateRoot();
		DoDataExchange();
	}

	public void DoDataExchange()
	{
	}

	// 피벗 잡기위해
	private void SetRotateRoot()
	{
		// Picks the cell nearest the centroid by Manhattan distance; ties keep the earlier cell
		// because the test is strict. For example, cells (0,0), (1,0) and (2,0) average to (1,0),
		// so the middle cell becomes the pivot.
		int x = 0;
		int y = 0;
		for(int i=0; i< points.Count;i++)
		{
			x += points[i].x;
			y += points[i].y;
		}
		float avgX = (float)x / points.Count;
		float avgY = (float)y / points.Count;

		float minDistance = 9999f;
		int index = 0;
		for(int i=0; i< points.Count;i++)
		{
			float gapX = Mathf.Abs(points[i].x - avgX);
			float gapY = Mathf.Abs(points[i].y - avgY);
			float distance = gapX + gapY;

			if(minDistance > distance)
			{
				minDistance = distance;
				index = i;
			}
		}

		rotateRoot = boxWidgets[index];
	}

	public Vector3 GetRotatePosition()
	{
		Vector3 rotatePosition = rotateRoot.transform.position;
		// Lowers the pivot by half a cell height of the init coordinate.
		rotatePosition.y = rotatePosition.y - (BlocksCoordinate.coordinate.initCoordinate.SizeY/2);

		return rotatePosition;
	}

	//박스위젯들 제거
	public void ClearBox(int index = 0)
	{
		// Destroys the widgets from index onward and trims the list to index entries; the default
		// of 0 removes them all.
		for (int i = index; i < boxWidgets.Count; i++) 
		{
			Destroy (boxWidgets[i].gameObject);
		}

		boxWidgets.RemoveRange(index, boxWidgets.Count - index);
	}

	//보드영역비교한다음 설치될수있는 공간 확인 및 체크
	public void SetInitValidPosition(List<BoardInfo> boardInfos, Point currentRootPoint, bool isSet)
	{
		Debugger.Assert(boardInfos != null, "BoxRootWidgetHandler boardInfos != null");
		// Each placed cell and its eight neighbours get rootIndex when isSet, or -1 otherwise;
		// neighbours that are not on the board are skipped.
		for (int i = 0; i < this.points.Count; i++)
		{
			Point gapPoint;
			int itemIndex = GetItemIndex(out gapPoint, boardInfos, currentRootPoint, i);
			if(itemIndex >= 0 )
			{
				boardInfos[itemIndex].index = isSet ? rootIndex : -1;

				List<Point> neighborPoints = GetSquareNeighborPoints(gapPoint);
				for(int j = 0; j < neighborPoints.Count; j++)
				{
					int neihborIndex = boardInfos.FindIndex(item => item.point == neighborPoints[j]);
					if(neihborIndex >= 0)
					{
						boardInfos[neihborIndex].index = isSet ? rootIndex : -1;
					}
				}
			}
		}
	}

	private List<Point> GetSquareNeighborPoints(Point point)
	{
		List<Point> neighborPoints = new List<Point> () {
			new Point(point.x - 1, point.y),
			new Point(point.x + 1, point.y),
			new Point(point.x, point.y + 1),
			new Point(point.x, point.y - 1),
			new Point(point.x - 1, point.y - 1),
			new Point(point.x - 1, point.y + 1),
			new Point(point.x + 1, point.y - 1),
			new Point(point.x + 1, point.y + 1)
		};

		return neighborPoints;
	}

	//영역비교한다음 설치될수있는 공간 확인 및 체크
	public void SetValidPosition(List<BoardInfo> boardInfos, Point currentRootPoint)
	{
		Debugger.Assert(boardInfos != null, "BoxRootWidgetHandler boardInfos != null");

		for (int i = 0; i < this.points.Count; i++)
		{
			Point gapPoint;
			int itemIndex = GetItemIndex(out gapPoint, boardInfos, currentRootPoint, i);

			if(itemIndex >= 0)
			{
				boardInfos[itemIndex].index = rootIndex;
			}
		}
	}

	//영역상에 무언가 있으면 제거
	public void RemoveLastPosition(List<BoardInfo> boardInfos)
	{
		// Frees every board cell that carries this block's rootIndex, wherever the block was
		// placed.
		boardInfos.ForEach(item => 
		                   {
			if(item.index == rootIndex)
			{
				item.index = -1;
			}
		                   } );
	}

	public bool IsValidPosition(List<BoardInfo> boardInfos, Point currentRootPoint)
	{
		Debugger.Assert(boardInfos != null, "BoxRootWidgetHandler boardInfos != null");
		
		for (int i = 0; i < this.points.Count; i++)
		{
			Point gapPoint;
			int itemIndex = GetItemIndex(out gapPoint, boardInfos, currentRootPoint, i);

			// A cell off the board, or one already holding any block index, makes the whole
			// placement invalid; a block with no points passes.
			if(itemIndex < 0)
			{
				return false;
			}

			if(boardInfos[itemIndex].index >= 0)
			{
				return false;
			}
		}

		return true;
	}

	private int GetItemIndex(out Point gapPoint, List<BoardInfo> boardInfos, Point currentRootPoint, int index)
	{
		// The offset that moves points[0] onto currentRootPoint is applied to every cell. Example:
		// points[0]=(2,3) and root (5,5) give an offset of (3,2), so cell (3,3) maps to (6,5).
		// Returns -1 when the moved cell is not on the board.
		int gapX = currentRootPoint.x - points[0].x;
		int gapY = currentRootPoint.y - points[0].y;

		gapPoint = new Point(points[index].x + gapX, points[index].y + gapY);
		Point point = new Point(gapPoint.x, gapPoint.y);
		
		return boardInfos.FindIndex(item => item.point == point);
	}

	public void SetOutline(bool isShow)
	{
		for(int i=0; i<boxWidgets.Count; i++)
		{
			boxWidgets[i].SetOutline(isShow);
		}
	}

	//회전여부에따라 좌표변경
	public void SetPoints(GameObject initPoint, bool isRotate = false)
	{
		// Each widget is briefly parented to initPoint so that its localPosition is read in that
		// space and mapped by initCoordinate, then it is returned to this transform. With
		// isRotate, SetData is reapplied, which also resets the widget's rotation to zero.
		for(int i=0; i< boxWidgets.Count; i++)
		{
			boxWidgets[i].transform.parent = initPoint.transform;

			points[i] = BlocksCoordinate.coordinate.initCoordinate.WorldToPuzzle(boxWidgets[i].transform.localPosition);
			boxWidgets[i].transform.parent = transform;

			if(isRotate)
			{
				boxWidgets[i].SetData(colorIndex, color == null ? -1 : color[i], blockType);
			}
		}
	}


	public void SetOverlapColor(BoxRootWidgetHandler targetWidget)
	{
		Debugger.Assert(targetWidget != null, "BoxRootWidgetHandler targetWidget != null");

		for(int i=0; i< points.Count; i++)
		{
			for(int j=0; j< targetWidget.points.Count; j++)
			{
				if(targetWidget.points[j] == points[i])
				{
					// Cells sharing a point with targetWidget get a white tint with alpha 100 of
					// 255; break stops at the first match.
					boxWidgets[i].sprite.color = new Color32(255, 255, 255, 100);
					break;
				}
			}
		} 
	}
}
