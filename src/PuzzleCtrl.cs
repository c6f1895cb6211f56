/*
 * Builds one puzzle level and runs the drag-and-drop play on it. LoadLevel lays out the board
 * cells and hinder cells. For each piece it creates a movable root, a shadow preview, an "init"
 * copy that marks its resting spot, and, for the first blockcount pieces, a hint copy; it then
 * packs the resting copies into a staging grid under initPoint. InputManager press, drag and
 * release events lift the nearest piece, snap its shadow to valid grid points, and then either
 * commit the piece there or tween it back to its init copy. boardInfos holds the shared cell
 * occupancy that placement, hints, reset and the clear check all read. LoadLevel must run before
 * any input arrives, because the handlers read currentlevel and the widget lists it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class PuzzleCtrl : MonoBehaviour
{
    /// <summary>
    /// Called at the start of every press; if it returns true, the press is dropped before any
    /// other check runs.
    /// </summary>
    public delegate bool OnInputCancle();

    public OnInputCancle inputCancle;
    /// <summary>
    /// Raised on each drag release (not on rotate releases) with the running moveCount.
    /// </summary>
    public Action<int> onMouseCount;
    /// <summary>
    /// Raised with moveCount when a committed placement leaves no board cell empty.
    /// </summary>
    public Action<int> onPuzzleClear;

    public Camera viewCamera;
    public GameObject boardBg;
    /// <summary>
    /// Temporary parent that follows the pointer; the held root is moved under it on press and
    /// returned to this transform on release.
    /// </summary>
    public GameObject clickObject;
    /// <summary>
    /// Origin of the staging grid where unplaced pieces rest; GeneratePixBlock resets it and then
    /// shifts it so the packed pieces are centred.
    /// </summary>
    public GameObject initPoint;
    public bool isEdit;
    /// <summary>
    /// Pivot used by Rotate: the three roots of a piece are parented to it while it turns.
    /// </summary>
    public GameObject rotatePosition;
    /// <summary>
    /// The y values of the top and bottom markers, inset by half a staging cell, become topY and
    /// bottomY in LoadLevel.
    /// </summary>
    public GameObject topPosition;
    public GameObject bottomPosition;
    public GameObject finger;
    /// <summary>
    /// While this object is active, press, drag and release are ignored both in and out of the
    /// tutorial, because the two curtain checks in each handler cover both cases.
    /// </summary>
    public GameObject curtain;
    /// <summary>
    /// Parent of the flipped copy of the board cells in mirror levels; GenerateBoard gives it x
    /// scale -1.
    /// </summary>
    public GameObject mirror;

    /// <summary>
    /// Raised after every release that either sends a piece home or commits it to the board.
    /// </summary>
    public Action onChangeBoard;
    public GAME_MODE gameMode;

    /// <summary>
    /// Horizontal limits used by Rotate; LoadLevel overwrites them with ±6.32 inset by half a
    /// staging cell, so these starting values hold only until the first load.
    /// </summary>
    float leftX = -6.66f;
    float rightX = 6.66f;
    float topY;
    float bottomY;
    /// <summary>
    /// Z rotation in degrees given to this transform in spin levels; OnMouseDown also feeds it to
    /// Cos and Sin for the lift offset.
    /// </summary>
    float spinAngle = -45f;

    /// <summary>
    /// Offset subtracted from the mirror seam position in LoadLevel, GenerateBoard and
    /// CreateMirrorBlock.
    /// </summary>
    float mirrorValue = 0.1f;

    bool isTutorial;

    /// <summary>
    /// The piece being handled between press and release; currentShadowRoot and currentInitRoot are
    /// its siblings at the same list index. The Clear methods null these fields when they destroy
    /// the widget they point to.
    /// </summary>
    BoxWidgetHandler currentBox;
    BoxRootWidgetHandler currentRoot;
    BoxRootWidgetHandler currentShadowRoot;
    BoxRootWidgetHandler currentInitRoot;
    /// <summary>
    /// When true, a press keeps the root where it is instead of lifting it to the pointer, a drag
    /// skips shadow updates, and a release calls Rotate and then sends the piece home.
    /// </summary>
    bool isRotate;

    /// <summary>
    /// Helper that test-packs pieces into a scratch grid for IsVaildInitPosition, without touching
    /// the real widgets.
    /// </summary>
    private CheckVaildInitPosition vaildInitPosition = new CheckVaildInitPosition();

    /// <summary>
    /// Pooled board cell widgets: the normal cells come first, followed by the mirror cells in
    /// mirror levels. The pool is reused across loads and any surplus is destroyed.
    /// </summary>
    List<BoardWidgetHandler> boardWidgets = new List<BoardWidgetHandler>();
    List<BoardWidgetHandler> initBoardWidgets = new List<BoardWidgetHandler>();
    List<HinderWidgetHandler> hinderWidgets = new List<HinderWidgetHandler>();
    /// <summary>
    /// boxRootWidgets, boxShadowRootWidgets and boxInitRootWidgets are grown and trimmed together,
    /// so index i in each refers to piece level[i]. boxHintRootWidgets covers only the first
    /// blockcount pieces.
    /// </summary>
    List<BoxRootWidgetHandler> boxRootWidgets = new List<BoxRootWidgetHandler>();
    List<BoxRootWidgetHandler> boxHintRootWidgets = new List<BoxRootWidgetHandler>();
    List<BoxRootWidgetHandler> boxShadowRootWidgets = new List<BoxRootWidgetHandler>();
    List<BoxRootWidgetHandler> boxInitRootWidgets = new List<BoxRootWidgetHandler>();
    List<BoxRootWidgetHandler> boxRootMirrorWidgets = new List<BoxRootWidgetHandler>();

    /// <summary>
    /// World positions saved by SaveOrgWidgetPos and restored by RecoveryOrgWidgetPos around the
    /// spin rotation.
    /// </summary>
    List<Vector3> boxRootWidgetPos = new List<Vector3>();
    List<Vector3> boxShadowRootWidgetPos = new List<Vector3>();
    List<Vector3> boxInitRootWidgetPos = new List<Vector3>();

    public List<BoardInfo> BoardInfos { get { return boardInfos; } }

    /// <summary>
    /// One entry per board cell. index holds the rootIndex of the piece covering the cell, or -1
    /// when the cell is empty; number is x + y * width.
    /// </summary>
    List<BoardInfo> boardInfos = new List<BoardInfo>();
    /// <summary>
    /// Cell list for the mirrored board, rebuilt with the board in mirror levels.
    /// </summary>
    List<BoardInfo> boardMirrorInfos = new List<BoardInfo>();
    /// <summary>
    /// Occupancy grid of the staging area, with width × height entries, filled column by column;
    /// PixBlockPosition and SetInitValidPosition read and mark it.
    /// </summary>
    List<BoardInfo> initInfos = new List<BoardInfo>();

    /// <summary>
    /// Kept unchanged on replay loads, so a replay rebuilds the level that is already loaded.
    /// </summary>
    Level currentlevel;
    /// <summary>
    /// Incremented on every release that gets past the guards, including rotations; reset only by a
    /// non-replay load.
    /// </summary>
    int moveCount;

    /// <summary>
    /// Counts presses on pieces that are already set; OnMouseDown resets it after it triggers a
    /// hint.
    /// </summary>
    public int wrongCount;

    /// <summary>
    /// Cleared to zero after each rotate release.
    /// </summary>
    Vector3 downPos = Vector3.zero;

    /// <summary>
    /// Last grid point where the shadow snapped during the current drag. Null means no valid spot
    /// has been found yet, and a release then sends the piece home.
    /// </summary>
    Point? lastFixedShadowPoint = null;

    void Update()
    {
        // Grows every frame and is zeroed on press and after release, so at release time it holds
        // how long the pointer was held.
        touchTime += Time.deltaTime;
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means the handlers fire only while this
        // component is enabled.
        InputManager.onMouseDown += OnMouseDown;
        InputManager.onMouseDrag += OnMouseDrag;
        InputManager.onMouseUp += OnMouseUp;
    }

    void OnDisable()
    {
        InputManager.onMouseDown -= OnMouseDown;
        InputManager.onMouseDrag -= OnMouseDrag;
        InputManager.onMouseUp -= OnMouseUp;
    }

    #region Widget 생성/삭제

    /// <summary>
    /// 레벨 생성
    /// </summary>
    /// <param name="_level">레벨 데이터</param>
    /// <param name="_isTutorial">튜토리얼</param>
    /// <param name="_isClear">plansec일떈 clear 즉체크가 false true가 되는건어짜피reply에서만처리됨</param>
    public void LoadLevel(Level _level, bool _isTutorial, bool _isClear, bool _isReply = false)
    {
        // Resets per-load state first. On a replay, moveCount and currentlevel are left as they
        // are, so the level already loaded is rebuilt and _level is only asserted.
        Debugger.Assert(_level != null, "PuzzleCtrl _level != null");

        isTutorial = _isTutorial;

        // Clears any spin rotation so generation measures in an unrotated frame; spin levels turn
        // it again in SetBottomBlockPos at the end.
        transform.localEulerAngles = Vector3.zero;
        wrongCount = 0;
        isFirstBlockTouch = false;

        if (!_isReply)
        {
            moveCount = 0;
            currentlevel = _level;
        }

        // Must follow the currentlevel assignment, because SetGameMode reads it.
        SetGameMode();

        // Tries the three staging layouts in order and keeps the first one where every listed
        // piece packs. If none fits, the loop ends with the third layout still selected.
        for (int i = 0; i < 3; i++)
        {
            BlocksCoordinate.coordinate.initCoordinate.width = BlocksCoordinate.coordinate.vaildInitCoordinates[i].width;
            BlocksCoordinate.coordinate.initCoordinate.height = BlocksCoordinate.coordinate.vaildInitCoordinates[i].height;
            BlocksCoordinate.coordinate.initCoordinate.size = BlocksCoordinate.coordinate.vaildInitCoordinates[i].size;

            if (IsVaildInitPosition())
            {
                break;
            }
        }

        // Rotate keeps box centres between these bounds. For example, with SizeX 1.0, leftX =
        // -6.32 + 0.5 = -5.82 and rightX = 5.82.
        topY = topPosition.transform.position.y - BlocksCoordinate.coordinate.initCoordinate.SizeY / 2;
        bottomY = bottomPosition.transform.position.y + BlocksCoordinate.coordinate.initCoordinate.SizeY / 2;

        leftX = -6.32f + BlocksCoordinate.coordinate.initCoordinate.SizeX / 2;
        rightX = 6.32f - BlocksCoordinate.coordinate.initCoordinate.SizeX / 2;

        //MIRROR MODE"
        if (currentlevel.isMirror)
        {
            // Mirror seam: half the board width in cells times the cell width, minus mirrorValue.
            // For example, width 8 and SizeX 0.9 give 8 / 2 × 0.9 - 0.1 = 3.5.
            BlocksCoordinate.coordinate.coordinate.MirrorValue = BlocksCoordinate.coordinate.coordinate.width / 2.0f * BlocksCoordinate.coordinate.coordinate.SizeX - mirrorValue;
        }
        else
        {
            BlocksCoordinate.coordinate.coordinate.MirrorValue = 0;
        }

        // Order matters: GeneratePosition measures the board and hinder widgets, GeneratePixBlock
        // needs the roots from GenerateBlock and the staging grid from GenerateInitBoard, and
        // colours are set last.
        GenerateBoard();

        GenerateHinder();

        // Vertical centring runs only on a fresh load; a replay keeps the current offset.
        if (!_isReply)
            GeneratePosition();

        GenerateBlock(_isClear, _isReply);

        GenerateInitBoard();

        // On a cleared load, solution pieces stay on the board and only the extra pieces go to
        // staging.
        GeneratePixBlock(_isClear);
        SetColorBlock();

        //SPIN MODE
        if (currentlevel.isSpin)
            SetBottomBlockPos();

        // For a cleared load, every root is reset to board scale, including extras that went to
        // staging.
        if (_isClear)
            UpdateBlockScale();
    }


    /// <summary>
    /// Dry run of GeneratePixBlock's packing on a fresh grid. Each piece, in currentlevel.index
    /// order, takes the first free spot the helper reports, and that spot is then marked so later
    /// pieces cannot overlap it. The first piece with no spot fails the whole layout.
    /// </summary>
    bool IsVaildInitPosition()
    {
        List<BoardInfo> copyInitInfo = new List<BoardInfo>();

        for (int x = 0; x < BlocksCoordinate.coordinate.initCoordinate.width; x++)
        {
            for (int y = 0; y < BlocksCoordinate.coordinate.initCoordinate.height; y++)
            {
                BoardInfo info = new BoardInfo();
                info.point = new Point(x, y);
                info.index = -1;
                copyInitInfo.Add(info);
            }
        }

        for (int i = 0; i < currentlevel.index.Length; i++)
        {
            int index = currentlevel.index[i];

            vaildInitPosition.SetData(currentlevel.level[index], index);

            Point p = vaildInitPosition.PixBlockPosition(copyInitInfo);

            // An x of -100 is the sentinel for "no spot found".
            if (p.x != -100)
            {
                vaildInitPosition.SetInitValidPosition(copyInitInfo, p, true);
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 보드 생성
    /// </summary>
    void GenerateBoard() {
		// Cells are created only for the first blockcount pieces, one per entry of level[i], so
		// the board's shape is the union of the solution pieces and extra pieces get no cells.
		boardInfos.Clear();
		var num = 0;

		for (int i = 0; i < currentlevel.blockcount; i++) {
			for (int j = 0; j < currentlevel.level[i].Length; j++) {
				var p = BlocksCoordinate.coordinate.coordinate.IndexToPuzzle(currentlevel.level[i][j]);

				var worldPos = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(p.x, p.y);
				worldPos.z = 0;

				var info = new BoardInfo();
				info.point = new Point(p);
				info.index = -1;
                // Row-major cell number: for example, on a width-8 board, (3, 2) gives 3 + 2 × 8 =
                // 19. CreateMirrorBlock orders cells by this value.
                info.number = p.x + p.y * BlocksCoordinate.coordinate.coordinate.width;

				boardInfos.Add(info);

				// Grows the pool only when num runs past its end; existing widgets are reused and
				// repositioned.
				if ((boardWidgets.Count - 1) < num) {
					BoardWidgetHandler handler = Widget.Create<BoardWidgetHandler>();
					boardWidgets.Add(handler);
				}

				boardWidgets[num].transform.parent = boardBg.transform;
				boardWidgets[num].transform.localPosition = worldPos;
				boardWidgets[num].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.coordinate.size;

                boardWidgets[num].SetData(false, -1, false);
                boardWidgets[num].blockShine.SetActive(false);
                boardWidgets[num].gameObject.name = "board";
                num++;
			}
		}

		// Destroys cells left over from a larger previous level. In mirror levels this also cuts
		// off last load's mirror cells, so the loop below creates fresh ones.
		ClearBoardWidget(num);

		// Mirror levels get a second set of cells at the same coordinates, under the mirror
		// object, which is flipped by x scale -1 and moved to the seam. Numbering continues from
		// num, so one pool holds both sets.
		if (currentlevel.isMirror) {
			ClearBoxRootMirrorWidget();
			boardMirrorInfos.Clear();
			mirror.transform.localScale = new Vector3(-1, 1, 1);
			Vector3 tempPos = boardBg.transform.localPosition;
			// Places the mirror's x at half a cell width minus mirrorValue, keeping boardBg's y
			// and z.
			tempPos.x = BlocksCoordinate.coordinate.coordinate.SizeX / 2 - mirrorValue;
			mirror.transform.localPosition = tempPos;

			for (int i = 0; i < currentlevel.blockcount; i++) {
				for (int j = 0; j < currentlevel.level[i].Length; j++) {
					var p = BlocksCoordinate.coordinate.coordinate.IndexToPuzzle(currentlevel.level[i][j]);

					var worldPos = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(p.x, p.y);
					worldPos.z = 0;

					var info = new BoardInfo();
					info.point = new Point(p);
					info.index = -1;

					boardMirrorInfos.Add(info);

					if ((boardWidgets.Count - 1) < num) {
						BoardWidgetHandler handler = Widget.Create<BoardWidgetHandler>();
						boardWidgets.Add(handler);
					}

					boardWidgets[num].transform.parent = mirror.transform;
					boardWidgets[num].transform.localPosition = worldPos;
					boardWidgets[num].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.coordinate.size;
					// The third SetData argument and the active shine mark mirror cells;
					// ShowMirrorBlockShine picks these out by the name "boardmirror".
					boardWidgets[num].SetData(false, -1, true);
					boardWidgets[num].blockShine.SetActive(true);
                    boardWidgets[num].gameObject.name = "boardmirror";
					num++;
				}
			}

			// Trims the pool again, now that both sets are counted in num.
			ClearBoardWidget(num);
		}
	}

	void GenerateInitBoard() {
		// Rebuilds an empty staging grid for the chosen layout, then destroys every pooled
		// staging-board widget.
		initInfos.Clear();
		
		for (int x = 0; x < BlocksCoordinate.coordinate.initCoordinate.width; x++) {
			for (int y = 0; y < BlocksCoordinate.coordinate.initCoordinate.height; y++) {
				BoardInfo info = new BoardInfo();
				info.point = new Point(x, y);
				info.index = -1;
				initInfos.Add(info);
			}
		}

		ClearInitBoardWidget(0);
	}

	void GenerateHinder() {
		int hinderLength = 0;
		// A null hinder array is treated as zero hinders.
		if (currentlevel.hinder != null) {
			hinderLength = currentlevel.hinder.Length;
		}
		
		int hinderNum = 0;
		for (int i = 0; i < hinderLength; i++) {
			Point p = BlocksCoordinate.coordinate.coordinate.IndexToPuzzle(currentlevel.hinder[i]);
			Vector3 worldPos = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(p.x, p.y);
			// Hinders use the depth of placed pieces (-2) rather than the board cells' 0.
			worldPos.z = -2;
			if ((hinderWidgets.Count - 1) < hinderNum) {
				HinderWidgetHandler handler = Widget.Create<HinderWidgetHandler>();
				hinderWidgets.Add(handler);
			}
			
			hinderWidgets[hinderNum].transform.parent = boardBg.transform;
			hinderWidgets[hinderNum].transform.localPosition = worldPos;
			hinderWidgets[hinderNum].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.coordinate.size;
            hinderWidgets[hinderNum].gameObject.name = "hinder";

            hinderWidgets[hinderNum].SetData();
			hinderNum++;
		}

		// Destroys hinder widgets left over from a previous level.
		ClearHinderWidget(hinderNum);
	}

    #endregion

    /// <summary>
    /// Shifts this transform vertically so the board and obstacles are centred on it.
    /// </summary>
    void GeneratePosition() {

        // Both sentinels are replaced by the first widget measured. Only board cells (mirror ones
        // included) and hinders count; pieces are ignored.
        float miny = 9999;
        float maxy = -9999;

        //블록루트 / 보드 / 힌더 최대, 최소 좌표 구함
        for (int i = 0; i < boardWidgets.Count; i++)
        {
            if (boardWidgets[i].transform.position.y < miny)
            {
                miny = boardWidgets[i].transform.position.y;
            }

            if (boardWidgets[i].transform.position.y > maxy)
            {
                maxy = boardWidgets[i].transform.position.y;
            }
        }

        for (int i = 0; i < hinderWidgets.Count; i++)
        {
            if (hinderWidgets[i].transform.position.y < miny)
            {
                miny = hinderWidgets[i].transform.position.y;
            }

            if (hinderWidgets[i].transform.position.y > maxy)
            {
                maxy = hinderWidgets[i].transform.position.y;
            }
        }


        // The offset is the midpoint of the vertical extent relative to this transform. For
        // example, cells spanning y 1 to 5 with the root at y 2 give (3 + -1) / 2 = 1, so the
        // transform moves down 1.
        Vector3 root = transform.position;

        //최대, 최소 string 구함
        float sty = (maxy - root.y + miny - root.y) / 2f;

        //구해진 height 값을 조정하여 중앙정렬 
        transform.localPosition = new Vector3(
            transform.localPosition.x
            , transform.localPosition.y - sty
            , transform.localPosition.z);

    }

    void GenerateBlock(bool isClear, bool isReply) {

        // Shuffles 0..n-1 with a Random seeded by the level number, so each level always gets the
        // same colour permutation. Each draw removes its pick, so every index is used exactly
        // once.
        List<int> boxPos = new List<int>();

        for (int i = 0; i < currentlevel.level.Length; i++)
        {
            boxPos.Add(i);
        }

        List<int> colorIndexes = new List<int>();
        System.Random selectRandom = new System.Random(currentlevel.num);

        while (boxPos.Count > 0)
        {
            int randnum = selectRandom.Next(0, boxPos.Count);
            colorIndexes.Add(boxPos[randnum]);
            boxPos.RemoveAt(randnum);
        }

		// Each piece is anchored at its first cell, level[i][0]; SetData lays out the rest of its
		// boxes relative to that anchor.
		for (int i = 0; i < currentlevel.level.Length; i++) {
            Point p = BlocksCoordinate.coordinate.coordinate.IndexToPuzzle(currentlevel.level[i][0]);

            Vector3 worldPos = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(p.x, p.y);
            worldPos.z = -2;

            // The three parallel lists grow together, so one length check covers all of them.
            if ((boxRootWidgets.Count - 1) < i)
            {
                BoxRootWidgetHandler handler = Widget.Create<BoxRootWidgetHandler>();
                boxRootWidgets.Add(handler);
                BoxRootWidgetHandler shadowHandler = Widget.Create<BoxRootWidgetHandler>();
                boxShadowRootWidgets.Add(shadowHandler);
                BoxRootWidgetHandler initHandler = Widget.Create<BoxRootWidgetHandler>();
                boxInitRootWidgets.Add(initHandler);
            }

            boxRootWidgets[i].transform.parent = transform;
            boxRootWidgets[i].transform.localPosition = worldPos;
            boxRootWidgets[i].name = "boxRoot" + i;
            boxRootWidgets[i].transform.localScale = Vector3.one;
            if (currentlevel.color == null)
                boxRootWidgets[i].SetData(gameObject, currentlevel.level[i], null, i, colorIndexes[i], BlockType.NORMAL);
            else
                boxRootWidgets[i].SetData(gameObject, currentlevel.level[i], currentlevel.color[i], i, colorIndexes[i], BlockType.NORMAL);
            // Staging scale is the ratio of the cell sizes. For example, staging size 0.5 and
            // board size 1.0 give 0.5, so pieces sit at half size until they are lifted.
            boxRootWidgets[i].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size / BlocksCoordinate.coordinate.coordinate.size;

            //그림자 블록 생성
            boxShadowRootWidgets[i].transform.parent = transform;
            boxShadowRootWidgets[i].transform.localPosition = worldPos;
            boxShadowRootWidgets[i].name = "boxShadowRoot" + i;
            boxShadowRootWidgets[i].transform.localScale = Vector3.one;
            if (currentlevel.color == null)
                boxShadowRootWidgets[i].SetData(gameObject, currentlevel.level[i], null, i, colorIndexes[i], BlockType.SHADOW);
            else
                boxShadowRootWidgets[i].SetData(gameObject, currentlevel.level[i], currentlevel.color[i], i, colorIndexes[i], BlockType.SHADOW);
            boxShadowRootWidgets[i].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size / BlocksCoordinate.coordinate.coordinate.size;
            // Shadows stay hidden until a drag finds a valid spot.
            boxShadowRootWidgets[i].gameObject.SetActive(false);

			//ghost list 생성
			boxInitRootWidgets[i].transform.parent = transform;
			// Init copies sit at z -3, apart from the pieces at -2.
			worldPos.z = -3;
			boxInitRootWidgets[i].transform.localPosition = worldPos;
			boxInitRootWidgets[i].name = "boxInitRoot" + i;
			boxInitRootWidgets[i].transform.localScale = Vector3.one;
			if (currentlevel.color == null)
				boxInitRootWidgets[i].SetData(gameObject, currentlevel.level[i], null, i, colorIndexes[i], BlockType.INIT);
			else
				boxInitRootWidgets[i].SetData(gameObject, currentlevel.level[i], currentlevel.color[i], i, colorIndexes[i], BlockType.INIT);
			boxInitRootWidgets[i].transform.localScale = Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size / BlocksCoordinate.coordinate.coordinate.size;


            // Hint copies exist only for solution pieces (index below blockcount) and are built
            // only on fresh loads; a replay leaves the existing hints alone.
            if (currentlevel.blockcount > i)
            {
                if (!isReply)
                {
                    if ((boxHintRootWidgets.Count - 1) < i)
                    {
                        BoxRootWidgetHandler handler = Widget.Create<BoxRootWidgetHandler>();
                        boxHintRootWidgets.Add(handler);
                    }

                    worldPos.z = -1;
                    boxHintRootWidgets[i].transform.parent = transform;
                    boxHintRootWidgets[i].transform.localPosition = worldPos;
                    boxHintRootWidgets[i].name = "boxHintRoot" + i;
                    boxHintRootWidgets[i].transform.localScale = Vector3.one;
                    if (currentlevel.color == null)
                        boxHintRootWidgets[i].SetData(gameObject, currentlevel.level[i], null, i, colorIndexes[i], BlockType.HINT);
                    else
                        boxHintRootWidgets[i].SetData(gameObject, currentlevel.level[i], currentlevel.color[i], i, colorIndexes[i], BlockType.HINT);
                    boxHintRootWidgets[i].gameObject.SetActive(false);
                    // Adds the animation component once; reused widgets keep the one they already
                    // have.
                    if (boxHintRootWidgets[i].gameObject.GetComponent<HintAnimation>() == null)
                        boxHintRootWidgets[i].gameObject.AddComponent<HintAnimation>();

                }
			}


		}

		// Trims every pool to this level's counts; trimming also nulls current pointers to
		// destroyed widgets.
		ClearBoxRootWidget(currentlevel.level.Length);
		ClearBoxHintRootWidget(currentlevel.blockcount);
		ClearBoxShadowRootWidget(currentlevel.level.Length);
		ClearBoxInitRootWidget(currentlevel.level.Length);
	}
	
	void GeneratePixBlock(bool isClear = false) {
		// Resets the staging origin to a fixed spot before packing, so centring starts from the
		// same base on every load.
		initPoint.transform.localPosition = new Vector3(0f, 2.78f, 0f);
		
		// Packs pieces in currentlevel.index order into the first free staging spot, marking each
		// spot so the next piece avoids it. A piece with no spot keeps the position GenerateBlock
		// gave it.
		for (int i = 0; i < currentlevel.index.Length; i++) {
			int index = currentlevel.index[i];
			
			Point p = PixBlockPosition(boxInitRootWidgets[index]);
			
			if (p.x != -100) {
				boxInitRootWidgets[index].SetInitValidPosition(initInfos, p, true);
				Vector3 worldPos = BlocksCoordinate.coordinate.initCoordinate.PuzzleToWorld(p.x, p.y);
				worldPos.z = -2f;
                // On a cleared load, solution pieces stay on the board, but their init copies
                // still move to staging so they have a home to return to.
                if (!isClear || index >= currentlevel.blockcount)
                {
                    boxRootWidgets[index].transform.parent = initPoint.transform;
                    boxRootWidgets[index].transform.localPosition = worldPos;
				
                    boxShadowRootWidgets[index].transform.parent = initPoint.transform;
                    boxShadowRootWidgets[index].transform.localPosition = worldPos;
                }
				
				boxInitRootWidgets[index].transform.parent = initPoint.transform;
				boxInitRootWidgets[index].transform.localPosition = worldPos;
			}
		}

        // Measures the world extent of every init-copy box, to centre the staging area on
        // initPoint.
        float minx = 9999;
        float maxx = -9999;
        float miny = 9999;
        float maxy = -9999;


        //블록루트 / 보드 / 힌더 최대, 최소 좌표 구함
        for (int i = 0; i < boxInitRootWidgets.Count; i++)
        {
            for (int j = 0; j < boxInitRootWidgets[i].boxWidgets.Count; j++)
            {
                if (boxInitRootWidgets[i].boxWidgets[j].transform.position.x < minx)
                {
                    minx = boxInitRootWidgets[i].boxWidgets[j].transform.position.x;
                }

                if (boxInitRootWidgets[i].boxWidgets[j].transform.position.x > maxx)
                {
                    maxx = boxInitRootWidgets[i].boxWidgets[j].transform.position.x;
                }

                if (boxInitRootWidgets[i].boxWidgets[j].transform.position.y < miny)
                {
                    miny = boxInitRootWidgets[i].boxWidgets[j].transform.position.y;
                }

                if (boxInitRootWidgets[i].boxWidgets[j].transform.position.y > maxy)
                {
                    maxy = boxInitRootWidgets[i].boxWidgets[j].transform.position.y;
                }
            }
        }

        Vector3 root = initPoint.transform.position;

        //최대, 최소 string 구함
        float stx = (maxx - root.x + minx - root.x) / 2f;
        float sty = (maxy - root.y + miny - root.y) / 2f;

        //구해진 width, height 값을 조정하여 중앙정렬 
        initPoint.transform.localPosition = new Vector3(
            initPoint.transform.localPosition.x - stx
            , initPoint.transform.localPosition.y - sty
            , 0f);

		// Moves the roots back under this transform after initPoint has shifted; they keep their
		// world positions.
		for (int i = 0; i < boxInitRootWidgets.Count; i++) {
			boxRootWidgets[i].transform.parent = transform;
			boxShadowRootWidgets[i].transform.parent = transform;
			boxInitRootWidgets[i].transform.parent = transform;
		}
		
		// Records each root's grid points relative to the staging origin; the false argument
		// differs from the true that Rotate passes.
		for (int i = 0; i < boxRootWidgets.Count; i++) {
			boxRootWidgets[i].SetPoints(initPoint, false);
			boxShadowRootWidgets[i].SetPoints(initPoint, false);
			boxInitRootWidgets[i].SetPoints(initPoint, false);
		}
		
	}

	/// <summary>
	/// Scans the staging grid row by row and returns the first point where the piece fits; (-100,
	/// -100) means no point fits.
	/// </summary>
	Point PixBlockPosition(BoxRootWidgetHandler widget) {
        Debugger.Assert(widget != null, "PuzzleCtrl widget != null");

        for (int y = 0; y < BlocksCoordinate.coordinate.initCoordinate.height; y++)
        {
            for (int x = 0; x < BlocksCoordinate.coordinate.initCoordinate.width; x++)
            {
                if (widget.IsValidPosition(initInfos, new Point(x, y)))
                {
                    return new Point(x, y);
                }
            }
        }

        return new Point(-100, -100);
    }

    /// <summary>
    /// Destroys pooled widgets from index onward and drops them from the list; index 0 clears
    /// everything, and index equal to Count changes nothing.
    /// </summary>
    void ClearBoardWidget(int index = 0) {
        for (int i = index; i < boardWidgets.Count; i++)
        {
            Destroy(boardWidgets[i].gameObject);
        }

        boardWidgets.RemoveRange(index, boardWidgets.Count - index);
    }

    void ClearInitBoardWidget(int index = 0) {
        for (int i = index; i < initBoardWidgets.Count; i++)
        {
            Destroy(initBoardWidgets[i].gameObject);
        }

        initBoardWidgets.RemoveRange(index, initBoardWidgets.Count - index);
    }

    void ClearHinderWidget(int index = 0) {
        for (int i = index; i < hinderWidgets.Count; i++)
        {
            Destroy(hinderWidgets[i].gameObject);
        }

        hinderWidgets.RemoveRange(index, hinderWidgets.Count - index);
    }

    /// <summary>
    /// Nulls currentRoot before destroying it, so a held piece is not referenced after Destroy.
    /// </summary>
    void ClearBoxRootWidget(int index = 0) {
        for (int i = index; i < boxRootWidgets.Count; i++)
        {
            if (currentRoot == boxRootWidgets[i])
                currentRoot = null;
            Destroy(boxRootWidgets[i].gameObject);
        }

        boxRootWidgets.RemoveRange(index, boxRootWidgets.Count - index);
    }

    /// <summary>
    /// Mirror copies are not pooled; every one is destroyed.
    /// </summary>
    void ClearBoxRootMirrorWidget() {
        for (int i = 0; i < boxRootMirrorWidgets.Count; i++)
        {
            Destroy(boxRootMirrorWidgets[i].gameObject);
        }

        boxRootMirrorWidgets.RemoveRange(0, boxRootMirrorWidgets.Count);
    }

    void ClearBoxHintRootWidget(int index = 0) {
        for (int i = index; i < boxHintRootWidgets.Count; i++)
        {
            Destroy(boxHintRootWidgets[i].gameObject);
        }

        boxHintRootWidgets.RemoveRange(index, boxHintRootWidgets.Count - index);
    }

    void ClearBoxShadowRootWidget(int index = 0) {
        for (int i = index; i < boxShadowRootWidgets.Count; i++)
        {
            if (currentShadowRoot == boxShadowRootWidgets[i])
                currentShadowRoot = null;
            Destroy(boxShadowRootWidgets[i].gameObject);
        }

        boxShadowRootWidgets.RemoveRange(index, boxShadowRootWidgets.Count - index);
    }

    void ClearBoxInitRootWidget(int index = 0) {
        for (int i = index; i < boxInitRootWidgets.Count; i++)
        {
            if (currentInitRoot == boxInitRootWidgets[i])
                currentInitRoot = null;
            Destroy(boxInitRootWidgets[i].gameObject);
        }

        boxInitRootWidgets.RemoveRange(index, boxInitRootWidgets.Count - index);
    }

    #region 입력 핸들러

    /// <summary>
    /// Guards in order: the cancel callback, a missing or disabled camera, then the curtain and
    /// scene lock, which block input outside the tutorial while the curtain also blocks it inside.
    /// </summary>
    void OnMouseDown(Vector3 mousePosition) {
        if (inputCancle != null)
        {
            if (inputCancle())
            {
                return;
            }
        }

        if (viewCamera == null || viewCamera.enabled == false)
            return;

        if (curtain.activeSelf && isTutorial == false)
            return;

        if (Scene.IsLocked && isTutorial == false)
            return;

        if (isTutorial && curtain.activeSelf)
            return;

        // Starts timing this hold; the release uses it to tell a tap from a drag.
        touchTime = 0;

        // If a piece is still held, finishes it as a release before starting a new press.
        if (currentRoot != null) {
            OnMouseUp(mousePosition);
        }

        // A new drag starts with no snapped shadow point.
        lastFixedShadowPoint = null;

        // The ray uses Input.mousePosition; the mousePosition argument is used further down for
        // the lift target.
        Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] raycasts = Physics.RaycastAll(ray, 100);

        // Among "_box" hits, picks the one whose hit point lies nearest its collider's transform
        // position, not the one nearest the camera.
        float MinDist = 99999;

        foreach (var raycas in raycasts)
        {
            if(raycas.collider.gameObject.CompareTag("_box"))
            {
                Vector3 relat = raycas.point - raycas.transform.position;
                float mag = relat.magnitude;

                if(MinDist > mag)
                {
                    currentBox = raycas.collider.gameObject.GetComponent<BoxWidgetHandler>();
                    MinDist = mag;
                }
            }

            // A "_setting" hit anywhere in the list cancels the press, even when a box was also
            // hit.
            if (raycas.collider.gameObject.CompareTag("_setting"))
            {
                currentBox = null;
                return;
            }

        }
        if (currentBox == null)
            return;
        else
        {
            if(DataContainer<Data.Root>.Data.currentLevel != null)
            {
                // The first press on an already cleared level resets the board through UseReply;
                // isFirstBlockTouch limits this to once per load.
                if (!isFirstBlockTouch && DataContainer<Data.Root>.Data.currentLevel.record.isClear)
                {
                    isFirstBlockTouch = true;
                    UseReply();
                }
            }
            // Finds the list index of the touched box's parent root, to pick the matching shadow
            // and init copies.
            for (int i = 0; i< boxRootWidgets.Count; i++)
            {
                if (boxRootWidgets[i] == currentBox.transform.parent.GetComponent<BoxRootWidgetHandler>())
                {
                    currentRoot = boxRootWidgets[i];
                    currentShadowRoot = boxShadowRootWidgets[i];
                    currentInitRoot = boxInitRootWidgets[i];
                }
            }
            // isPermitClick is false while a return tween runs, so such a press is dropped and all
            // current fields are cleared.
            if (!currentRoot.isPermitClick)
            {
                currentBox = null;
                currentRoot = null;
                currentShadowRoot = null;
                currentInitRoot = null;
                return;
            }
      
            // Frees the cells this piece occupied, so the board no longer counts it while it is
            // held.
            currentRoot.RemoveLastPosition(boardInfos);

            //rotate와 클릭좌표가 다름
            if (!isRotate)
            {
                // Places clickObject at the pointer with z 0, parents the root to it, then moves
                // it to z -9, which carries the held piece forward in z.
                Vector3 target = viewCamera.ScreenToWorldPoint(mousePosition);
                
                target.z = 0;
                clickObject.transform.position = target;
                currentRoot.transform.parent = clickObject.transform;

                target.z = -9;
                clickObject.transform.position = target;

                currentRoot.transform.localScale = Vector3.one;

                // Offset that centres the piece horizontally on the pointer and puts its lowest
                // edge 1 unit above it. For example, with min.y 0.5 below the pointer, bound.y =
                // -1.5, and subtracting it raises the piece by 1.5.
                Vector3 bound = GetBound(currentRoot).center - target;


                //SPIN MODE
                if (currentlevel.isSpin)
                {
                    // Spin levels measure the offset from the bounds' min corner, adjusted by Cos
                    // and Sin of spinAngle.
                    bound.x = (GetBound(currentRoot).min.x - target.x + Mathf.Cos(spinAngle)) * (-1f);
                    bound.y = GetBound(currentRoot).min.y - target.y + 1f - Mathf.Sin(spinAngle) * (-1f);
                }
                else
                    bound.y = GetBound(currentRoot).min.y - target.y - 1f;

                currentRoot.transform.localPosition -= bound;
            }
            else
            {
                // A rotate press keeps the piece where it is and only brings it forward to z -9.
                Vector3 tempPos = currentRoot.transform.localPosition;
                tempPos.z = -9;
                currentRoot.transform.localPosition = tempPos;
            }

            currentRoot.SetOutline(true);
            SetColorBlock(false);

            StopTutorial();
            BMSoundHelper.Play("se_blockup");

        }

        // Picking up a piece that was already set sends its shadow home hidden and counts as a
        // wrong pick. The fifth wrong pick on a level with num of 10 or more asks the scene for a
        // hint and resets the count. In mirror levels the piece's mirror copy is removed.
        if (currentRoot != null && currentRoot.isSet)
        {
            currentShadowRoot.transform.position = currentInitRoot.transform.position;
            currentShadowRoot.gameObject.SetActive(false);
            wrongCount++;

            if (wrongCount >= 5 && DataContainer<Root>.Data.currentLevel.num + 1 > 10)
            {
                Scene.SendMessage<PlaySceneHandler>("HintTongTong", null, SendMessageOptions.RequireReceiver);
                wrongCount = 0;
            }

            if (currentlevel.isMirror)
            {
                for (int i = 0; i < boxRootMirrorWidgets.Count; i++)
                {
                    if (boxRootMirrorWidgets[i].rootIndex == currentRoot.rootIndex)
                    {
                        DeleteMirrorBlock(boxRootMirrorWidgets[i]);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Same guards as the press, except the cancel callback, plus a check that a piece is held.
    /// </summary>
    void OnMouseDrag(Vector3 mousePosition) {
        
        if (viewCamera == null || viewCamera.enabled == false) {
            return;
        }

        if (curtain.activeSelf && isTutorial == false) {
            return;
        }
        
        if (currentRoot == null) {
            return;
        }

        if (Scene.IsLocked && isTutorial == false)
            return;

		if (isTutorial && curtain.activeSelf)
			return;

		// Moves clickObject to the pointer at z -9; the held root follows because it is
		// clickObject's child.
		Vector3 target = viewCamera.ScreenToWorldPoint(mousePosition);
        target.z = -9;
        clickObject.transform.position = target;

        if (isRotate) {
            return;
        }
        // Converts the root's world position into this transform's space and then into a board
        // grid point.
        Vector3 pos = transform.InverseTransformPoint(currentRoot.transform.position);
        Point p = BlocksCoordinate.coordinate.coordinate.WorldToPuzzle(pos);
        // Drops the shadow if the pointer has moved more than 2 cells away on either axis. For
        // example, last (3,4) and now (6,4) give dif.x = -3, so the shadow hides and must snap
        // again.
        if (lastFixedShadowPoint != null)
        {
            Point dif = (Point)lastFixedShadowPoint - p;
            int offset = 2;
            bool check = Mathf.Abs(dif.x) > offset || Mathf.Abs(dif.y) > offset;
            if (check)
            {
                currentShadowRoot.gameObject.SetActive(false);
                currentShadowRoot.transform.position = currentInitRoot.transform.position;
                lastFixedShadowPoint = null;
            }
        }
        // Invalid spots leave the shadow at its last snap, so releasing near an invalid spot still
        // commits at that snap.
        bool isValid = currentRoot.IsValidPosition(boardInfos, p);
        if (isValid)
        {
            UpdateShadowPosition(p);
        }
    }

    public Bounds GetBound(BoxRootWidgetHandler go)
    { 
        // Starting from a zero-size box at the root's position means the root's pivot is always
        // inside the result, even if no box sits there.
        Bounds bound = new Bounds(go.transform.position, Vector3.zero);
        for (int i = 0; i < go.boxWidgets.Count; i++)
        {
            bound.Encapsulate(go.boxWidgets[i].GetComponent<Renderer>().bounds);
        }
        return bound;
    }

    void UpdateShadowPosition(Point currentRootPoint) {
        // Records the snap point that a release will commit to, and shows the shadow there at z -2
        // and board scale.
        lastFixedShadowPoint = currentRootPoint;
        currentShadowRoot.gameObject.SetActive(true);
        Vector3 newPos = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(currentRootPoint);
        newPos.z = -2;
        currentShadowRoot.transform.localPosition = newPos;
        currentShadowRoot.transform.localScale = Vector3.one;
    }

	void CreateMirrorBlock(Vector3 position) {
		// Builds a mirrored copy of the piece just committed at lastFixedShadowPoint. Its x offset
		// is (width - x) × size + (width - x - 1) × size + middleValue. For example, width 8, x 2,
		// size 1 and mirrorValue 0.1 give 6 + 5 + 0.11 = 11.11.
		float middleValue = 0.21f - mirrorValue;
        int width = BlocksCoordinate.coordinate.coordinate.width;
        float size = BlocksCoordinate.coordinate.coordinate.SizeX;

        BoxRootWidgetHandler mirrorRootWidget = Widget.Create<BoxRootWidgetHandler>();
		mirrorRootWidget.transform.parent = transform;
		Vector3 newpos = position;
		newpos.x += (width - lastFixedShadowPoint.Value.x) * size + (width - lastFixedShadowPoint.Value.x - 1) * size + middleValue;
		mirrorRootWidget.transform.localPosition = newpos;
		mirrorRootWidget.rootIndex = currentRoot.rootIndex;
		boxRootMirrorWidgets.Add(mirrorRootWidget);

		List<BoardInfo> rootBoardInfos = new List<BoardInfo>();

		// Collects the cells covered by this piece and orders them row by row by number.
		for (int i = 0; i < boardInfos.Count; i++)
		{
			if (currentRoot.rootIndex == boardInfos[i].index)
			{
				rootBoardInfos.Add(boardInfos[i]);
			}
		}
		//가로로 줄세우기
		List<BoardInfo> newInfos = (from info in rootBoardInfos orderby info.number select info).ToList();

		// Each mirror box copies its source's scale and sprite, with its local x negated so the
		// shape flips.
		for (int i = 0; i < currentRoot.boxWidgets.Count; i++)
		{
			BoxWidgetHandler mirrorWidget = Widget.Create<BoxWidgetHandler>();
			mirrorWidget.transform.parent = mirrorRootWidget.transform;
			Vector3 locatpos = currentRoot.boxWidgets[i].transform.localPosition;
			locatpos.x *= -1;
			mirrorWidget.transform.localPosition = locatpos;
			mirrorWidget.transform.localScale = currentRoot.boxWidgets[i].transform.localScale;
			mirrorWidget.sprite.spriteName = currentRoot.boxWidgets[i].sprite.spriteName;
		}
	}

	void DeleteMirrorBlock(BoxRootWidgetHandler handler) {
		// Destroys the copy and removes it from the list; the caller passes an entry from
		// boxRootMirrorWidgets.
		Destroy(handler.gameObject);
		boxRootMirrorWidgets.Remove(handler);
	}

    float touchTime;

    /// <summary>
    /// Set by the first press on a cleared level so UseReply runs only once per load; LoadLevel
    /// resets it.
    /// </summary>
    bool isFirstBlockTouch = false;

	/// <summary>
	/// Same guards as the drag; a release with no held piece does nothing.
	/// </summary>
	void OnMouseUp(Vector3 mousePosition) {
        if (viewCamera == null || viewCamera.enabled == false)
            return;
		
		if (curtain.activeSelf && isTutorial == false) {
			return;
		}
		
		if (currentRoot == null) {
			return;
		}

		if (Scene.IsLocked && isTutorial == false)
			return;

		if (isTutorial && curtain.activeSelf)
			return;
		
		// A rotate release turns the piece first, then falls through to the return branch, because
		// lastFixedShadowPoint is cleared below.
		if (isRotate) {
			Rotate();
			SetColorBlock();

            downPos = Vector3.zero;
		}
		
		// Counts every release past the guards, rotations included, in both the level count and
		// the all-time user record.
		moveCount++;
		DataContainer<Root>.Data.userdata.record.allMoveCount++;
		
		currentShadowRoot.gameObject.SetActive(false);
		
		// Moves the roots back from clickObject to this transform, so later positions are in board
		// space.
		currentShadowRoot.transform.parent = transform;
        currentRoot.transform.parent = transform;

		clickObject.transform.position = Vector3.zero;
		
		Vector3 pos = transform.InverseTransformPoint(currentRoot.transform.position);
		
		Point p = BlocksCoordinate.coordinate.coordinate.WorldToPuzzle(pos);

        if (isRotate)
            lastFixedShadowPoint = null;

        //shadow가 없을 때
        if (lastFixedShadowPoint == null || touchTime <= 0.2f)
        {
            // Return branch: with no snapped spot, or a tap of 0.2 s or less even with a shadow,
            // the piece tweens to its init copy at staging scale. A rotation returns instantly (0
            // s); a drag takes 0.2 s.
            int rootindex = boxRootWidgets.FindIndex(item => item == currentRoot);
            if (isRotate)
            {
                //only Rotate
                OnMouseUpAnimation(boxInitRootWidgets[rootindex], currentRoot, Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size / BlocksCoordinate.coordinate.coordinate.size, 0f);
            }
            else
            {
                //only Drag
                OnMouseUpAnimation(boxInitRootWidgets[rootindex], currentRoot, Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size / BlocksCoordinate.coordinate.coordinate.size, 0.2f);
            }

            currentRoot.isSet = false;
            // In mirror levels, removes any mirror copy tagged with this piece's list index.
            if (currentlevel.isMirror)
            {
                for (int i = 0; i < boxRootMirrorWidgets.Count; i++)
                {
                    if (boxRootMirrorWidgets[i].rootIndex == rootindex)
                    {
                        DeleteMirrorBlock(boxRootMirrorWidgets[i]);
                    }
                }
            }

            if (onChangeBoard != null)
            {
                onChangeBoard();
            }
        }
        else
        {
            // Commit branch: puts the piece at the last shadow point, marks its cells in
            // boardInfos through SetValidPosition, gives it board scale and flags it as set.
            Vector3 newPos = BlocksCoordinate.coordinate.coordinate.PuzzleToWorld(lastFixedShadowPoint.Value);
            newPos.z = -2;
            currentRoot.SetValidPosition(boardInfos, lastFixedShadowPoint.Value);
            currentRoot.transform.localPosition = newPos;
            currentRoot.transform.localScale = Vector3.one;
            currentRoot.isSet = true;
            if (currentlevel.isMirror)
            {
                // Mirror levels add a flipped copy of the piece as soon as it is committed.
                CreateMirrorBlock(newPos);
            }
            BMSoundHelper.Play("se_blockdown");
            if (onChangeBoard != null)
            {
                onChangeBoard();
            }

            // Checks for a clear after every commit. If all cells are filled and onPuzzleClear is
            // set, it is raised with moveCount and the hints are hidden.
            if (IsCleared())
            {
                if (onPuzzleClear != null)
                {
                    onPuzzleClear(moveCount);
                    StopHintAnimation();
                }
            }
        }
        // Zeroes the hold timer so the next press starts fresh.
        touchTime = 0f;

		currentRoot.SetOutline(false);

		currentBox = null;
		currentRoot = null;

		//only Drag count
		if (!isRotate)
        {
            // Only drag releases raise onMouseCount, although rotations also add to moveCount.
            if (onMouseCount != null)
            {
                onMouseCount(moveCount);
            }
        }

        // Cleared last, because the branches above read isRotate.
        isRotate = false;

    }

	void OnMouseUpAnimation(BoxRootWidgetHandler handler, BoxRootWidgetHandler rootHandler, Vector3 scale, float time, Action CallBack = null) {
        Debugger.Assert(handler != null, "PuzzleCtrl handler != null");
        Debugger.Assert(rootHandler != null, "PuzzleCtrl rootHandler != null");
        Debugger.Assert(time >= 0, "PuzzleCtrl time >= 0");

        // Finishes any running tween tagged with this root's name, so the new tween starts from
        // that tween's end state.
        HOTween.Complete(rootHandler.name);

		// The target is the init copy's local position; in the calls shown, both roots are
		// children of this transform, so the positions share one frame.
		Vector3 initPos = handler.transform.localPosition;

		// The root ignores presses until the tween completes; the completion handler then allows
		// clicks, refreshes colours and runs the callback.
		rootHandler.isPermitClick = false;

		Sequence sequence = new Sequence(new SequenceParms().Id("OnMouseUpAnimation").Id(rootHandler.name).OnComplete(delegate {
			rootHandler.isPermitClick = true;
			SetColorBlock();
            if (CallBack != null)
            {
                CallBack();
            }
        }));
		
		// Position and scale tween together from time 0 over the same duration.
		sequence.Insert(0, HOTween.To(rootHandler.transform, time, "localPosition", initPos));
		sequence.Insert(0, HOTween.To(rootHandler.transform, time, "localScale", scale));
		sequence.Play();
	}

	/// <summary>
	/// Forces every box sprite of every root to full alpha. The inner loop runs over points.Count
	/// and indexes boxWidgets with the same counter.
	/// </summary>
	void SetColorBlock(bool inclusionCurrentBlock = true) {
        //블록 색변경을 위해 블록 색을 최신화
        for (int i = 0; i < boxRootWidgets.Count; i++)
        {
            for (int j = 0; j < boxRootWidgets[i].points.Count; j++)
            {
                Color32 color = boxRootWidgets[i].boxWidgets[j].sprite.color;
                color.a = 255;
                boxRootWidgets[i].boxWidgets[j].sprite.color = color;
            }
        }
    }
    #endregion

    #region Use Something

    public void UseReply() {
		// Empties every board cell. A reset with nothing placed plays only the click sound.
		bool isNoChange = true;
		for (int i = 0; i < boardInfos.Count; i++)
        {
            if (boardInfos[i].index >= 0)
            {
                isNoChange = false;
            }
            boardInfos[i].index = -1;
        }

        if (isNoChange)
		{
			BMSoundHelper.Play("se_btnclick");
		}

		int count = 0;

        for (int i = 0; i < boxRootWidgets.Count; i++)
        {
            boxShadowRootWidgets[i].gameObject.SetActive(false);
            // Tweens every root home over 0.2 s. The shared counter in the callbacks reaches the
            // root count only after the last tween finishes, and only then are grid points
            // recorded for all three lists.
            OnMouseUpAnimation(boxInitRootWidgets[i], boxRootWidgets[i], Vector3.one * BlocksCoordinate.coordinate.initCoordinate.size / BlocksCoordinate.coordinate.coordinate.size, 0.2f, delegate
            {
                count++;

                if (boxRootWidgets.Count == count)
                {
                    for (int j = 0; j < boxRootWidgets.Count; j++)
                    {
                        boxRootWidgets[j].SetPoints(initPoint, false);
                        boxShadowRootWidgets[j].SetPoints(initPoint, false);
                        boxInitRootWidgets[j].SetPoints(initPoint, false);
                    }
                }
            });
        }
	}

	void RecoveryOrgWidgetPos() {
		// Restores world positions by index; needs SaveOrgWidgetPos to have run first with lists
		// of the same length.
		for (int i = 0; i < boxRootWidgets.Count; i++) {
			boxRootWidgets[i].transform.position = boxRootWidgetPos[i];
		}
		
		for (int i = 0; i < boxShadowRootWidgets.Count; i++) {
			boxShadowRootWidgets[i].transform.position = boxShadowRootWidgetPos[i];
		}
		
		for (int i = 0; i < boxInitRootWidgets.Count; i++) {
			boxInitRootWidgets[i].transform.position = boxInitRootWidgetPos[i];
		}
	}

	void SaveOrgWidgetPos() {
		// Captures world positions, not local ones, so they survive a rotation of this transform.
		boxRootWidgetPos.Clear();
		boxShadowRootWidgetPos.Clear();
		boxInitRootWidgetPos.Clear();
		for (int i = 0; i < boxRootWidgets.Count; i++) {
			boxRootWidgetPos.Add(boxRootWidgets[i].transform.position);
		}
		
		for (int i = 0; i < boxShadowRootWidgets.Count; i++) {
			boxShadowRootWidgetPos.Add(boxShadowRootWidgets[i].transform.position);
		}
		
		for (int i = 0; i < boxInitRootWidgets.Count; i++) {
			boxInitRootWidgetPos.Add(boxInitRootWidgets[i].transform.position);
		}
	}

	void Rotate(int steps = 1, bool isInit = false) {
		// Puts the root on its shadow's position, then parents all three roots to the pivot at the
		// piece's rotate point and turns the pivot 60 × steps degrees about Z.
		currentRoot.transform.localPosition = currentShadowRoot.transform.localPosition;
		rotatePosition.transform.position = currentRoot.GetRotatePosition();
		currentRoot.transform.parent = rotatePosition.transform;
		currentShadowRoot.transform.parent = rotatePosition.transform;
		currentInitRoot.transform.parent = rotatePosition.transform;
		rotatePosition.transform.localEulerAngles = new Vector3(0, 0, 60f * steps);

		// Moving them back under this transform keeps the turned world pose, which now sits in
		// each root's own rotation.
		currentRoot.transform.parent = transform;
		currentShadowRoot.transform.parent = transform;
		currentInitRoot.transform.parent = transform;

		// Bakes the rotation into the boxes: they are detached, the root's rotation is zeroed, and
		// they are reattached with zero rotation of their own, so the new shape lives in the box
		// offsets.
		foreach (BoxWidgetHandler item in currentRoot.boxWidgets) {
			item.transform.parent = transform;	
		}

		currentRoot.transform.localEulerAngles = Vector3.zero;

		foreach (BoxWidgetHandler item in currentRoot.boxWidgets) {
			item.transform.parent = currentRoot.transform;
			item.transform.localEulerAngles = Vector3.zero;


            // Snaps each box offset through the staging grid and back, removing float drift left
            // by the turn.
            Point newPosInInit = BlocksCoordinate.coordinate.initCoordinate.WorldToPuzzle(item.transform.localPosition);
            Vector3 localPosReset = BlocksCoordinate.coordinate.initCoordinate.PuzzleToWorld(newPosInInit.x, newPosInInit.y);
            item.transform.localPosition = localPosReset;
        }

		foreach (BoxWidgetHandler item in currentShadowRoot.boxWidgets) {
			item.transform.parent = transform;	
		}

		currentShadowRoot.transform.localEulerAngles = Vector3.zero;

		foreach (BoxWidgetHandler item in currentShadowRoot.boxWidgets) {
			item.transform.parent = currentShadowRoot.transform;
			item.transform.localEulerAngles = Vector3.zero;


            Point newPosInInit = BlocksCoordinate.coordinate.initCoordinate.WorldToPuzzle(item.transform.localPosition);
            Vector3 localPosReset = BlocksCoordinate.coordinate.initCoordinate.PuzzleToWorld(newPosInInit.x, newPosInInit.y);
            item.transform.localPosition = localPosReset;
        }

		foreach (BoxWidgetHandler item in currentInitRoot.boxWidgets) {
			item.transform.parent = transform;	
		}

		currentInitRoot.transform.localEulerAngles = Vector3.zero;

		foreach (BoxWidgetHandler item in currentInitRoot.boxWidgets) {
			item.transform.parent = currentInitRoot.transform;
			item.transform.localEulerAngles = Vector3.zero;

            Point newPosInInit = BlocksCoordinate.coordinate.initCoordinate.WorldToPuzzle(item.transform.localPosition);
            Vector3 localPosReset = BlocksCoordinate.coordinate.initCoordinate.PuzzleToWorld(newPosInInit.x, newPosInInit.y);
            item.transform.localPosition = localPosReset;
        }

        rotatePosition.transform.localEulerAngles = Vector3.zero;


        // Unless isInit is set, shifts the piece by whole cells for any box past a bound. For
        // example, sizex 1 with a box at x -6.3 and leftX -5.82 gives an overshoot of 0.48,
        // rounded up to 1 cell. An odd number of horizontal cells also raises the piece half a
        // cell.
        if (!isInit)
        {
            float sizex = BlocksCoordinate.coordinate.initCoordinate.SizeX;
            float sizey = BlocksCoordinate.coordinate.initCoordinate.SizeY;

            foreach (BoxWidgetHandler item in currentRoot.boxWidgets)
            {
                if (item.transform.position.x < leftX)
                {
                    // Max minus Min is the absolute distance past the bound.
                    float overshoot = Mathf.Max(item.transform.position.x, leftX) - Mathf.Min(item.transform.position.x, leftX);
                    float shift = Mathf.CeilToInt(overshoot / sizex) * sizex;

                    Vector3 temppos = currentRoot.transform.position;
                    temppos.x += shift;
                    //SPIN MODE
                    if(Mathf.CeilToInt(overshoot / sizex) % 2 == 1)
                        temppos.y += sizey / 2;
                    currentRoot.transform.position = temppos;
                    currentShadowRoot.transform.position = temppos;
                    currentInitRoot.transform.position = temppos;
                }

                if (item.transform.position.x > rightX)
                {
                    float overshoot = Mathf.Max(item.transform.position.x, rightX) - Mathf.Min(item.transform.position.x, rightX);
                    float shift = Mathf.CeilToInt(overshoot / sizex) * sizex;

                    Vector3 temppos = currentRoot.transform.position;
                    temppos.x -= shift;
                    //SPIN MODE
                    if(Mathf.CeilToInt(overshoot / sizex) % 2 == 1)
                        temppos.y += sizey / 2;

                    currentRoot.transform.position = temppos;
                    currentShadowRoot.transform.position = temppos;
                    currentInitRoot.transform.position = temppos;
                }

                if (item.transform.position.y < bottomY)
                {

                    float overshoot = Mathf.Max(item.transform.position.y, bottomY) - Mathf.Min(item.transform.position.y, bottomY);
                    float shift = Mathf.CeilToInt(overshoot / sizey) * sizey;

                    Vector3 temppos = currentRoot.transform.position;
                    temppos.y += shift;

                    currentRoot.transform.position = temppos;
                    currentShadowRoot.transform.position = temppos;
                    currentInitRoot.transform.position = temppos;

                }

                if (item.transform.position.y > topY)
                {
                    float overshoot = Mathf.Max(item.transform.position.y, topY) - Mathf.Min(item.transform.position.y, topY);
                    float shift = Mathf.CeilToInt(overshoot / sizey) * sizey;

                    Vector3 temppos = currentRoot.transform.position;
                    temppos.y -= shift;

                    currentRoot.transform.position = temppos;
                    currentShadowRoot.transform.position = temppos;
                    currentInitRoot.transform.position = temppos;
                }
            }
        }

        // Records the new grid points of all three roots after the turn.
        currentRoot.SetPoints(initPoint, true);
        currentShadowRoot.SetPoints(initPoint, true);
        currentInitRoot.SetPoints(initPoint, true);
    }

    public bool UseHint() {

        // Goes through the hints in order and skips used ones. A hint is shown when its piece is
        // not correctly placed: either its first cell is empty, or the piece covering that cell
        // covers a different set of cells. Returns true once one hint is shown.
        for (int b = 0; b < boxHintRootWidgets.Count; b++)
        {
            if (boxHintRootWidgets[b].usedHint)
                continue;

            bool isValid = false;
            // FindIndex gives -1 when the hint's first point is not a board cell; the method then
            // stops with false.
            int index = boardInfos.FindIndex(item => item.point == boxHintRootWidgets[b].points[0]);

            if (index < 0)
            {
                Debug.Log("Not Valid");
                return false;
            }

            if (boardInfos[index].index < 0)
            {
                isValid = true;
            }
            else if (boardInfos[index].index >= 0)
            {
                List<int> rootPos = new List<int>();
                for (int t = 0; t < boxHintRootWidgets[b].points.Count; t++)
                {
                    rootPos.Add(BlocksCoordinate.coordinate.coordinate.PuzzleToIndex(boxHintRootWidgets[b].points[t]));
                }

                List<int> boardPos = new List<int>();
                for (int s = 0; s < boardInfos.Count; s++)
                {
                    if (boardInfos[index].index == boardInfos[s].index)
                    {
                        boardPos.Add(BlocksCoordinate.coordinate.coordinate.PuzzleToIndex(boardInfos[s].point));
                    }
                }

                // Compares the sorted cell numbers of both sets. For example, hint {10, 11, 18}
                // against a covering piece's {10, 11, 19} differ at 18 and 19, so the hint is
                // shown.
                if (rootPos.Count == boardPos.Count)
                {
                    rootPos.Sort((x, y) => x.CompareTo(y));
                    boardPos.Sort((x, y) => x.CompareTo(y));

                    for (int t = 0; t < rootPos.Count; t++)
                    {
                        if (rootPos[t] != boardPos[t])
                        {
                            isValid = true;
                            break;
                        }
                    }
                }
                else
                {
                    isValid = true;
                }
            }

            if (isValid)
            {
                boxHintRootWidgets[b].gameObject.SetActive(true);
                boxHintRootWidgets[b].usedHint = true;
                StartHintAnimation(boxHintRootWidgets[b]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Parents the hint to a temporary object at its render centre, starts it at double size turned
    /// 90°, and tweens it back to normal over 0.5 s. On completion the hint returns to this
    /// transform and the temporary object is destroyed.
    /// </summary>
    void StartHintAnimation(BoxRootWidgetHandler handler) {
        Debugger.Assert(handler != null, "PuzzleCtrl handler != null");
        
        GameObject parentGo = new GameObject();
        
        parentGo.transform.parent = transform;
        parentGo.transform.position = Scene.GetRenderBound(handler.gameObject).center;
        handler.transform.parent = parentGo.transform;
        
        parentGo.transform.localScale = Vector3.one * 2f;
        parentGo.transform.eulerAngles = new Vector3(0, 0, 90f);
        
        Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate {
            handler.transform.parent = transform;
            Destroy(parentGo);
        }));
        
        sequence.Insert(0f, HOTween.To(parentGo.transform, 0.5f, "localScale", Vector3.one));
        sequence.Insert(0f, HOTween.To(parentGo.transform, 0.5f, "eulerAngles", Vector3.zero));
        sequence.Play();
    }

    #endregion

    /// <summary>
    /// The board counts as cleared when no cell is empty; a board with zero cells counts as
    /// cleared.
    /// </summary>
    bool IsCleared() {
		for (int i = 0; i < boardInfos.Count; i++) {
			if (boardInfos[i].index < 0) {
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Shows or hides every hint copy without changing usedHint.
	/// </summary>
	public void Solution(bool isShow) {
		for (int i = 0; i < boxHintRootWidgets.Count; i++) {
			boxHintRootWidgets[i].gameObject.SetActive(isShow);
		}
	}

	/// <summary>
	/// Hides every hint copy.
	/// </summary>
	void StopHintAnimation() {
		for (int i = 0; i < boxHintRootWidgets.Count; i++) {
			boxHintRootWidgets[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the shadows, flags every box as cleared, and pushes each hinder 1 unit along +z.
	/// </summary>
	public void ClearAnimation2()
    {
        BMSoundHelper.Play("se_blockani");

        for (int i = 0; i < boxRootWidgets.Count; i++)
        {
            boxShadowRootWidgets[i].gameObject.SetActive(false);
            for (int j = 0; j < boxRootWidgets[i].boxWidgets.Count; j++)
            {
                boxRootWidgets[i].boxWidgets[j].isClear = true;
            }
        }

        for (int i = 0; i < hinderWidgets.Count; i++)
        {
            hinderWidgets[i].gameObject.transform.localPosition = hinderWidgets[i].gameObject.transform.localPosition + Vector3.forward * 1f;
        }
    }

	/// <summary>
	/// Only boxes of set pieces animate. Each starts after (x + y) / 20 seconds, making a diagonal
	/// wave; for example, cell (4, 6) starts at 0.5 s. The return value is the longest delay plus
	/// 0.4 s.
	/// </summary>
	public float ClearAnimation() {
        BMSoundHelper.Play("all_match");
        List<BoxWidgetHandler> widgets = new List<BoxWidgetHandler>();

		float max = 0;
		
		for (int i = 0; i < boxRootWidgets.Count; i++) {
			if (boxRootWidgets[i].isSet) {
				for (int j = 0; j < boxRootWidgets[i].boxWidgets.Count; j++) {
					widgets.Add(boxRootWidgets[i].boxWidgets[j]);
				}
			}
		}

		for (int i = 0; i < widgets.Count; i++) {
			Vector3 pos = transform.InverseTransformPoint(widgets[i].transform.position);
			Point p = BlocksCoordinate.coordinate.coordinate.WorldToPuzzle(pos);
			float time = ((float) p.x + (float) p.y) / 20;

			if (max < time) {
				max = time;
			}
			
			StartCoroutine(CoClearAnimation(widgets[i], time));
		}


		return max + 0.4f;
	}

	IEnumerator CoClearAnimation(BoxWidgetHandler block, float time) {
		// Waits out the box's delay in the wave before playing its clear animation.
		yield return new WaitForSeconds(time);

		block.ClearAnimation();
    }
    #region Tutorial

    public void StartTutorial()
    {
        // Stops any earlier finger tween and hides the finger before looking for a new target.
        HOTween.Kill("StartFingerAnimation");
        finger.gameObject.SetActive(false);
        
        Vector3 fingerPos = new Vector3();
        Vector3 hintPos = new Vector3();

        bool isValid = false;
        for (int i = 0; i < boxHintRootWidgets.Count; i++)
        {
            // The same placement test as UseHint, with the flag reversed: false here means the
            // hint's piece is not correctly placed.
            isValid = true;

            int index = boardInfos.FindIndex(item => item.point == boxHintRootWidgets[i].points[0]);

            if (index < 0)
                isValid = false;

            if (boardInfos[index].index < 0)
            {
                isValid = false;
            }
            else if (boardInfos[index].index >= 0)
            {
                List<int> rootPos = new List<int>();
                for (int t = 0; t < boxHintRootWidgets[i].points.Count; t++)
                {
                    rootPos.Add(BlocksCoordinate.coordinate.coordinate.PuzzleToIndex(boxHintRootWidgets[i].points[t]));
                }

                List<int> boardPos = new List<int>();
                for (int s = 0; s < boardInfos.Count; s++)
                {
                    if (boardInfos[index].index == boardInfos[s].index)
                    {
                        boardPos.Add(BlocksCoordinate.coordinate.coordinate.PuzzleToIndex(boardInfos[s].point));
                    }
                }

                if (rootPos.Count == boardPos.Count)
                {
                    rootPos.Sort((a, b) => a.CompareTo(b));
                    boardPos.Sort((a, b) => a.CompareTo(b));

                    for (int t = 0; t < rootPos.Count; t++)
                    {
                        if (rootPos[t] != boardPos[t])
                        {
                            isValid = false;
                        }
                    }
                }
                else
                {
                    isValid = false;
                }
            }



            if (isValid == false)
            {
                boxHintRootWidgets[i].gameObject.SetActive(true);
                boxHintRootWidgets[i].usedHint = true;

                // The finger starts at the piece's current position and moves to its hint, both at
                // z -50.
                fingerPos = boxRootWidgets[i].gameObject.transform.position;
                fingerPos.z = -50f;

                hintPos = boxHintRootWidgets[i].gameObject.transform.position;
                hintPos.z = -50f;

                isValid = true;
                break;
            }
            // A piece already placed right shows nothing; only a found hint leaves isValid true.
            isValid = false;
        }



        if (isValid)
        {
            finger.transform.position = fingerPos;
            finger.gameObject.SetActive(true);

            Sequence sequence = new Sequence(new SequenceParms().Id("StartFingerAnimation").OnComplete(delegate {
            }));

            // After a 0.2 s delay, moves the finger linearly to the hint over 1 s, then holds for
            // 0.5 s.
            sequence.Insert(0.2f, HOTween.To(finger.transform, 1f, new TweenParms().Prop("position", hintPos).Ease(EaseType.Linear)));
            sequence.AppendInterval(0.5f);
            sequence.Play();
        }
    }

    public void StopTutorial() {
        // RequireReceiver means the scene must have a handler for this message.
        Scene.SendMessage<PlaySceneHandler>("StopHandAnimation", null, SendMessageOptions.RequireReceiver);
    }

    #endregion

    #region Printer

    /// <summary>
    /// Destroys every pooled widget and mirror copy. The Clear methods also null the current
    /// pointers, so the next LoadLevel rebuilds everything from scratch.
    /// </summary>
    public void RemoveBoard()
    {
        ClearBoxRootWidget(0);
        ClearBoxHintRootWidget(0);
        ClearBoxShadowRootWidget(0);
        ClearBoxInitRootWidget(0);
        ClearHinderWidget(0);
        ClearInitBoardWidget(0);
        ClearBoardWidget(0);
        ClearBoxRootMirrorWidget();
    }

    void SetBottomBlockPos()
    {
        // Turns this transform by spinAngle while restoring each root's saved world position, so
        // only the board side turns and the pieces stay where they were.
        SaveOrgWidgetPos();

        transform.localEulerAngles = new Vector3(0, 0, spinAngle);

        RecoveryOrgWidgetPos();
    }
    #endregion

    void SetGameMode()
    {
        // Precedence is spin, then mirror, then art. Art needs a colour table whose first entry of
        // the first row is not 255; otherwise the mode stays classic.
        gameMode = GAME_MODE.CLASSIC;

        if (currentlevel.isSpin)
            gameMode = GAME_MODE.SPIN;
        else if (currentlevel.isMirror)
            gameMode = GAME_MODE.MIRROR;
        else if (currentlevel.color != null)
            if(currentlevel.color[0][0] != 255)
                gameMode = GAME_MODE.ART;
    }

    public void ShowMirrorBlockShine()
    {
        // Picks out mirror cells by the name GenerateBoard gives them.
        for(int i = 0; i < boardWidgets.Count; i++)
        {
            if (boardWidgets[i].gameObject.name == "boardmirror")
                boardWidgets[i].ShowBlockShine();
        }
    }

    void UpdateBlockScale()
    {
        // Sets every root to board scale.
        for (int i = 0; i < boxRootWidgets.Count; i++)
        {
            boxRootWidgets[i].transform.localScale = Vector3.one;
        }
    }

    public GameObject GetBlockPosition(int blockNum)
    {
        // blockNum is 1-based: 1 returns boxRootWidgets[0].
        return boxRootWidgets[blockNum-1].gameObject;
    }

    public GameObject GetBlockHintPosition(int blockNum)
    {
        // Reveals the hint and marks it used, so UseHint skips it later.
        boxHintRootWidgets[blockNum-1].gameObject.SetActive(true);
        boxHintRootWidgets[blockNum-1].usedHint = true;
        return boxHintRootWidgets[blockNum-1].gameObject;
    }
}
