using UnityEngine;
using System.Collections.Generic;

public class EditDrawCtrl : MonoBehaviour {

	[HideInInspector]
	public int[][] board = null;
	
	[HideInInspector]
	public int[][] boardColor = null;
	
	public GameObject  bottomPosition = null;
	public GameObject  topPosition = null;
	
	public Camera viewCamera = null;
	
	public GameObject boardBg = null;
	public GameObject defualtboardBg  = null;
	
	public System.Action<string> onUpdateTileCount = null;
	public GameObject[] colorObjs;
	private List<BoardWidgetHandler > defaultboardWidgets = new List<BoardWidgetHandler>();
	private List<BoardWidgetHandler > defaultInitboardWidgets = new List<BoardWidgetHandler>();
	private int currentColor = -1;
	private bool isDownArrowKey;
	
	private class EditInfo {
		public Point  point = new Point();
		public int color = -1;
		public bool isHinder = false;
		public BoardWidgetHandler  boardWidget = null;
		public HinderWidgetHandler hinderWidget = null;
		
	}
	
	private List<EditInfo> editInfo = new List<EditInfo>();
	
	private int width = 0;
	private int height = 0;
	
	public bool isHinder = false;
	public BoardWidgetHandler boardWidget = null;
	public HinderWidgetHandler hinderWidget = null;
	public Point point = new Point();
	
	void Start()
	{
		DefaultBoardMake();
		
		UpdateColorCheck();
	}
	
	void Update()
	{
		if(Input.GetKey(KeyCode.Mouse0))
		{
			OnMouseLeftDrag(Input.mousePosition);
		}
		else if(Input.GetKey(KeyCode.Mouse1))
		{
			OnMouseRightDrag(Input.mousePosition);
		}	
		else if(Input.GetKey(KeyCode.Mouse2))
		{
			OnMouseWhillDrag(Input.mousePosition);
		}
		else if(Input.GetKey(KeyCode.LeftArrow))
		{
            if(isDownArrowKey)
                return;
            if(currentColor >= 0)
            {
                isDownArrowKey = true;
				currentColor --;
				UpdateColorCheck();
			}
		}
		else if(Input.GetKey(KeyCode.RightArrow))
		{
            if(isDownArrowKey)
                return;
			if(currentColor < colorObjs.Length-2)
			{
                isDownArrowKey = true;
				currentColor ++;
				UpdateColorCheck();
			}
		}
        // Checked on its own, so a release while a mouse button is held still counts.
        if(Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            isDownArrowKey = false;
        }
	}
	
	void OnClickColorPalette(tk2dUIItem item)
	{
		int index = int.Parse(item.name);
		
		currentColor = index;
		UpdateColorCheck();
	}
	
	void UpdateColorCheck()
	{
		if(currentColor < -1 || currentColor +1 > colorObjs.Length-1)
			return;
		for(int i=0; i<colorObjs.Length;i++)
		{
			colorObjs[i].SetActive(false);
		}
		colorObjs[currentColor+1].SetActive(true);
	}
	
	
	void OnMouseLeftDrag(Vector3 mousePosition)
	{
		Vector3 mousePosWorld  = viewCamera.ScreenToWorldPoint(mousePosition);
		mousePosWorld -= transform.localPosition;
		Point relativePoint = BlocksCoordinate.coordinate.defaultCoordinate.WorldToPuzzle(mousePosWorld);

		int index = editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == relativePoint;
		});
		
		if(relativePoint.x > BlocksCoordinate.coordinate.defaultCoordinate.width-1 ||  relativePoint.x < 0 || relativePoint.y > BlocksCoordinate.coordinate.defaultCoordinate.height-1 ||  relativePoint.y < 0)
			return;
		
		if(editInfo.Count > 0 && index >= 0 && !editInfo[index].isHinder)
		{
			return;
		}
		
		
		if(editInfo.Count > 0 && index >= 0 && editInfo[index].isHinder)
		{
			DeleteIndex(index);
		}
		
		Vector3 convertWorldPos = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(relativePoint.x, relativePoint.y);
		convertWorldPos.z = 0f;
		BoardWidgetHandler newBoardWidget = Widget.Create<BoardWidgetHandler>();
		newBoardWidget.transform.parent = boardBg.transform;
		newBoardWidget.transform.localPosition = convertWorldPos + Vector3.back * 1f;
		newBoardWidget.transform.localScale = Vector3.one * BlocksCoordinate.coordinate.defaultCoordinate.size;
		newBoardWidget.SetData(true, currentColor);
		newBoardWidget.name = "board";
		
		EditInfo newEditInfo = new EditInfo();
		newEditInfo.point = relativePoint;
		newEditInfo.isHinder=false;
		newEditInfo.boardWidget = newBoardWidget;
		newEditInfo.color = currentColor;
		editInfo.Add(newEditInfo);
		
		UpdateCurrentTileCount();
		
	}
	
	void OnMouseRightDrag(Vector3 mousePosition)
	{
		Vector3 mousePosWorld  = viewCamera.ScreenToWorldPoint(mousePosition);
		mousePosWorld -= transform.localPosition;
		Point relativePoint = BlocksCoordinate.coordinate.defaultCoordinate.WorldToPuzzle(mousePosWorld);
		if(editInfo.Count > 0 && editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == relativePoint;
		}) >= 0)
		{
			int index = editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == relativePoint;
			});
			DeleteIndex(index);
		}
	}
	
	void OnMouseWhillDrag(Vector3 mousePosition)
	{
		Vector3 mousePosWorld  = viewCamera.ScreenToWorldPoint(mousePosition);
		mousePosWorld -= transform.localPosition;
		Point relativePoint = BlocksCoordinate.coordinate.defaultCoordinate.WorldToPuzzle(mousePosWorld);

		int index = editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == relativePoint;
			});
		
		if(relativePoint.x > BlocksCoordinate.coordinate.defaultCoordinate.width-1 ||  relativePoint.x < 0 || relativePoint.y > BlocksCoordinate.coordinate.defaultCoordinate.height-1 ||  relativePoint.y < 0)
			return;
				
		if(editInfo.Count > 0 && index >= 0 && editInfo[index].isHinder)
		{
			return;
		}
		
		
		if(editInfo.Count > 0 && index >= 0 && !editInfo[index].isHinder)
		{
			DeleteIndex(index);
		}
		
		
		Vector3 convertWorldPos = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(relativePoint.x, relativePoint.y);
		convertWorldPos.z = 0f;
		HinderWidgetHandler newHinderWidget = Widget.Create<HinderWidgetHandler>();
		newHinderWidget.transform.parent = boardBg.transform;
		newHinderWidget.transform.localPosition = convertWorldPos;
		newHinderWidget.transform.localScale = Vector3.one * BlocksCoordinate.coordinate.defaultCoordinate.size;
		newHinderWidget.name = "hinder";
		newHinderWidget.SetData();
		
		EditInfo newEditInfo = new EditInfo();
		
		newEditInfo.point = relativePoint;
		newEditInfo.isHinder=true;
		newEditInfo.hinderWidget = newHinderWidget;
		
		editInfo.Add(newEditInfo);
		
		UpdateCurrentTileCount();
	}
	
	void DeleteIndex(int index)
	{
		if(editInfo[index].boardWidget != null)
			Destroy(editInfo[index].boardWidget.gameObject);
		
		if(editInfo[index].hinderWidget != null)
			Destroy(editInfo[index].hinderWidget.gameObject);
		
		
		editInfo.RemoveAt(index);
		
		UpdateCurrentTileCount();
	}
	
	void DefaultBoardMake()
	{
		for(int i=0; i<BlocksCoordinate.coordinate.defaultCoordinate.width; i++)
		{
			for(int j=0; j<BlocksCoordinate.coordinate.defaultCoordinate.height; j++)
			{
				Vector3 convertWorldPos = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(i, j);
				convertWorldPos.z = 0f;
				defaultboardWidgets.Add(Widget.Create<BoardWidgetHandler>());
				defaultboardWidgets[defaultboardWidgets.Count-1].transform.parent = defualtboardBg.transform;
				defaultboardWidgets[defaultboardWidgets.Count-1].transform.localPosition = convertWorldPos;
				defaultboardWidgets[defaultboardWidgets.Count-1].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.defaultCoordinate.size;
				defaultboardWidgets[defaultboardWidgets.Count-1].name = "board";
				(defaultboardWidgets[defaultboardWidgets.Count-1].sprite).color = new Color(1f,1f,1f,0.3f);
				defaultboardWidgets[defaultboardWidgets.Count-1].SetData(false);
			}
		}
		
	}
	
	void DefaultInitBoardMake()
	{
		for(int i=0; i<BlocksCoordinate.coordinate.initCoordinate.width; i++)
		{
			for(int j=0; j<BlocksCoordinate.coordinate.initCoordinate.height; j++)
			{
				Vector3 convertWorldPos = BlocksCoordinate.coordinate.initCoordinate.PuzzleToWorld(i, j);
				convertWorldPos.z = 0f;
				defaultInitboardWidgets.Add(Widget.Create<BoardWidgetHandler>());
				defaultInitboardWidgets[defaultInitboardWidgets.Count-1].transform.parent = defualtboardBg.transform;
				defaultInitboardWidgets[defaultInitboardWidgets.Count-1].transform.localPosition = convertWorldPos;
				defaultInitboardWidgets[defaultInitboardWidgets.Count-1].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size;
				defaultInitboardWidgets[defaultInitboardWidgets.Count-1].name = "initBoard";
				(defaultInitboardWidgets[defaultInitboardWidgets.Count-1].sprite).color = new Color(1f,1f,1f,0.1f);
				defaultInitboardWidgets[defaultInitboardWidgets.Count-1].SetData(false);
			}
		}
		
	}
	
	
	public void LoadLevelDraw(Data.Level loadLevelDraw)
	{
		ReSet();
		
		
		
		SquareCoordinate coordinate = new SquareCoordinate();
		coordinate.width = loadLevelDraw.width;
        coordinate.height = loadLevelDraw.height;

		for(int i=0; i< loadLevelDraw.blockcount; i++)
		{
			for(int j=0; j< loadLevelDraw.level[i].Length; j++)
			{
				Point point = coordinate.IndexToPuzzle(loadLevelDraw.level[i][j]);
				
				Vector3 convertWorldPos = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(point.x, point.y);
				convertWorldPos.z = 0f;
				
				BoardWidgetHandler newBoardWidget = Widget.Create<BoardWidgetHandler>();
				newBoardWidget.transform.parent = boardBg.transform;
				newBoardWidget.transform.localPosition = convertWorldPos + Vector3.back * 1f;
				newBoardWidget.transform.localScale = Vector3.one * BlocksCoordinate.coordinate.defaultCoordinate.size;
				if(loadLevelDraw.color != null)
					newBoardWidget.SetData(true, loadLevelDraw.color[i][j]);
				else
					newBoardWidget.SetData(true, -1);
				newBoardWidget.name = "board";
				
				EditInfo newEditInfo = new EditInfo();
				newEditInfo.point = point;
				if(loadLevelDraw.color != null)
					newEditInfo.color = loadLevelDraw.color[i][j];
				newEditInfo.isHinder=false;
				newEditInfo.boardWidget = newBoardWidget;
				editInfo.Add(newEditInfo);
				
			}
		}
		
		if(loadLevelDraw.hinder != null)
		{
			for(int i=0; i< loadLevelDraw.hinder.Length; i++)
			{
			
						Point point = coordinate.IndexToPuzzle(loadLevelDraw.hinder[i]);
			
						Vector3 convertWorldPos = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(point.x, point.y);
						convertWorldPos.z = 0f;
						HinderWidgetHandler newHinderWidget = Widget.Create<HinderWidgetHandler>();
						newHinderWidget.transform.parent = boardBg.transform;
						newHinderWidget.transform.localPosition = convertWorldPos;
						newHinderWidget.transform.localScale = Vector3.one *  BlocksCoordinate.coordinate.defaultCoordinate.size;
						newHinderWidget.SetData();
						newHinderWidget.name = "hinder";
			
						EditInfo newEditInfo = new EditInfo();
			
						newEditInfo.point = point;
						newEditInfo.isHinder=true;
						newEditInfo.hinderWidget = newHinderWidget;
			
						editInfo.Add(newEditInfo);		
			}
		}
		
		UpdateCurrentTileCount();
	}
	
	public void SetRandomBoard(int min, int max, int blockcount)
	{
		ReSet();
		int totalTile = UnityEngine.Random.Range(min*blockcount, max*blockcount+1);
		int centerW = BlocksCoordinate.coordinate.defaultCoordinate.width/2;
		int centerH = BlocksCoordinate.coordinate.defaultCoordinate.height/2;
        SetRandomOneBoard(new Point(centerW, centerH));
		// The centre is the first tile; the grid's cells bound the total.
		for(int i=1; i < totalTile && editInfo.Count < BlocksCoordinate.coordinate.defaultCoordinate.width * BlocksCoordinate.coordinate.defaultCoordinate.height; i++)
		{
			var randomEdit = UnityEngine.Random.Range(0, editInfo.Count);
			List<Point> neighborPoints = GetNeighborPoints(editInfo[randomEdit].point);
			
			if(neighborPoints.Count > 0)
				SetRandomOneBoard(neighborPoints[UnityEngine.Random.Range(0, neighborPoints.Count)]);
			else
                i--;
		}
		
		
		
		UpdateCurrentTileCount();
	}
	
	void SetRandomOneBoard(Point point)
	{
		Vector3 convertWorldPos = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(point.x, point.y);
		BoardWidgetHandler newBoardWidget = Widget.Create<BoardWidgetHandler>();
		newBoardWidget.transform.parent = boardBg.transform;
		newBoardWidget.transform.localPosition = convertWorldPos + Vector3.back * 1f;
		newBoardWidget.transform.localScale = Vector3.one *  BlocksCoordinate.coordinate.defaultCoordinate.size;
		newBoardWidget.SetData(true, -1);
		newBoardWidget.name = "board";
		
		EditInfo newEditInfo = new EditInfo();
		newEditInfo.point = point;
		newEditInfo.isHinder = false;
		newEditInfo.boardWidget = newBoardWidget;
		editInfo.Add(newEditInfo);
	}
	
	List<Point> GetNeighborPoints(Point point)
	{
		List<Point> neighbors = new List<Point>();
		
		if(point.y+1 < BlocksCoordinate.coordinate.defaultCoordinate.height && editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == new Point(point.x,point.y+1);
		}) < 0)
		{
			neighbors.Add(new Point(point.x,point.y+1));
		}
		
		if(point.y-1 >= 0 && editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == new Point(point.x,point.y-1);
		}) < 0)
		{
			neighbors.Add(new Point(point.x,point.y-1));
		}
		
		if(point.x+1 < BlocksCoordinate.coordinate.defaultCoordinate.width && editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == new Point(point.x+1,point.y);
		}) < 0)
		{
			neighbors.Add(new Point(point.x+1,point.y));
		}
		
		if(point.x-1 >= 0 && editInfo.FindIndex(delegate(EditInfo item) {
				return item.point == new Point(point.x-1,point.y);
		}) < 0)
		{
			neighbors.Add(new Point(point.x-1,point.y));
		}
		
		return neighbors;
	}

	public int[][] GetBoard()
	{
		List<EditInfo> convertedEditInfo = new List<EditInfo>();
		
		for(int i=0; i<editInfo.Count; i++)
		{
			EditInfo info = new EditInfo();
			info.point = new Point(editInfo[i].point.x, editInfo[i].point.y);
			info.isHinder = editInfo[i].isHinder;
			info.color = editInfo[i].color;
			
			convertedEditInfo.Add(info);
		}
		
		
		int xMin = 9999;
        int xMax = -9999;
		int yMin = 9999;
		int yMax = -9999;
		for(int i=0; i<editInfo.Count; i++)
		{
			if(editInfo[i].point.x < xMin)
                xMin = editInfo[i].point.x;
            
			if(editInfo[i].point.x > xMax)
                xMax = editInfo[i].point.x;
			
			if(editInfo[i].point.y < yMin)
				yMin = editInfo[i].point.y;
            
			if(editInfo[i].point.y > yMax)
				yMax = editInfo[i].point.y;
			
		}
		
		Vector3 firstWorldX = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(  xMin, 0);
		Vector3 twoWorldX = BlocksCoordinate.coordinate.defaultCoordinate.PuzzleToWorld(xMin+1, 0);

		if(firstWorldX.y > twoWorldX.y)
		{
			for(int i=0; i < convertedEditInfo.Count; i++)
			{
                if(convertedEditInfo[i].point.x%2 != 0)
                    convertedEditInfo[i].point = new Point(convertedEditInfo[i].point.x,convertedEditInfo[i].point.y+1);
			}
		
			xMin = 9999;
			xMax = -9999;
			yMin = 9999;
			yMax = -9999;
			for(int i=0; i < convertedEditInfo.Count; i++)
			{
				if(convertedEditInfo[i].point.x < xMin)
	                xMin = convertedEditInfo[i].point.x;
	            
				if(convertedEditInfo[i].point.x > xMax)
	                xMax = convertedEditInfo[i].point.x;
				
				if(convertedEditInfo[i].point.y < yMin)
					yMin = convertedEditInfo[i].point.y;
	            
				if(convertedEditInfo[i].point.y > yMax)
					yMax = convertedEditInfo[i].point.y;
			
			}
            #if UNITY_EDITOR
            Debug.Log("xMin  " + xMin + "   xMax  " + xMax + "   yMin    " + yMin + "     yMax  " + yMax);
            #endif
			
		}
		
		// No tiles give an empty board.
		width = Mathf.Max(0, xMax - xMin + 1);
		height = Mathf.Max(0, yMax - yMin + 1);
				
		board = new int[width][];
		boardColor = new int[width][];
		for(int i=0; i<width; i++)
		{
			board[i] = new int[height];
			boardColor[i] = new int[height];
			for(int j=0; j<height; j++)
			{
				Point point = new Point(i+xMin, j+yMin);
				int index = convertedEditInfo.FindIndex(delegate(EditInfo item) {
						return item.point == point;
					});

				if(index >= 0 && !convertedEditInfo[index].isHinder)
				{
					board[i][j] = 0;
					boardColor[i][j] = convertedEditInfo[index].color;
				}
				else if(index >= 0 && convertedEditInfo[index].isHinder)
				{
					board[i][j] = -2;
					boardColor[i][j] = -1;
				}
				else
				{
					board[i][j] = -1;
					boardColor[i][j] = -1;
				}
			}
		}
		
		return board;
	}
	
	public int[][] GetBoardColor()
	{
		return boardColor;
	}
	public void ReSet()
	{
		for(int i=0; i<editInfo.Count; i++)
		{
			if(editInfo[i].boardWidget != null)
				Destroy(editInfo[i].boardWidget.gameObject);
			
			if(editInfo[i].hinderWidget != null)
				Destroy(editInfo[i].hinderWidget.gameObject);
		}
		
		editInfo.Clear();
		
		UpdateCurrentTileCount();
	}
	
	public void  DebugBoard()
	{
		string output = string.Empty;
		
		for(int j=height-1; j>=0; j--)
		{
			output += "\n";
			for(int i=0; i < width; i++)
			{
				output += board[i][j] + " ";
			}
		}

		Debug.Log(output);
	}
	
	public void  UpdateCurrentTileCount()
	{
		int count = 0;
		for(int i=0; i < editInfo.Count; i++)
		{
			if(editInfo[i] != null && !editInfo[i].isHinder)
			{
				count ++;
			}
		}
		
		string countItem = "Tile : " + count;
		if(onUpdateTileCount != null)
		{
			onUpdateTileCount(countItem);
		}
	}
	
}
