/*
 * Drives the level editor scene. On entry it subscribes to the condition component's command
 * events, and it forwards each command to an EditGenerator that works on the package file, then
 * reloads the package and shows the affected level. Two views share the screen, the playable
 * puzzle and the drawing board, and the private isCustom flag decides which one is active through
 * ChangeEditorMode. Package data flows from the file through LoadPackage into editPackage, then
 * into level and LoadLevel. Most handlers take a level number and subtract one to index the
 * reloaded array. LoadLevel only refreshes while the puzzle is active, so handlers switch mode
 * before calling it.
 */
using UnityEngine;

using PriveLio.Diagnostics;
using PriveLio.IO;



public class EditSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	#region IHandlerBase implementation

	private bool isSolution;

	private EditGenerator generator = new EditGenerator();

	void Update()
	{
		// A package name typed into the conditions loads that package for the level buttons.
		if (conditions.packageName != conditions.prevPackageName)
		{
			// Recording the name before loading means a load that throws is not retried every
			// frame.
			conditions.prevPackageName = conditions.packageName;
			LoadPackage(conditions.packageName);
		}
	}

	/// <summary>
	/// Reads the file named by the package name plus "_package" as a JSON level array. A missing
	/// file yields an empty package, while other read or parse errors propagate.
	/// </summary>
	private void LoadPackage(string packageName)
	{
		string text = null;
		Data.Level[] levels;
		try
		{
			text = JsonFx.Json.JsonFileSystem.Read(packageName + "_package");
			levels = JsonFx.Json.JsonReader.Deserialize<Data.Level[]>(text);
		}
		catch (System.IO.FileNotFoundException exception)
		{
			Debug.Log(exception);
			levels = new Data.Level[0];
		}

		editPackage = new Data.Package();
		editPackage.levels = levels;
		// Each level's num is reset to its array position, so the title shown by LoadLevel follows
		// file order.
		for (int i = 0; i < editPackage.levels.Length; i++)
		{
			editPackage.levels[i].num = i;
		}

		conditions.levelLength = editPackage.levels.Length;
	}

	public void DoDataExchange()
	{
	}

	[SerializeField]
	private Camera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh title;

	public tk2dTextMesh currentTileCount;

	public PuzzleCtrl puzzleCtrl;

	public EditDrawCtrl editDrawCtrl;

	public EditLevelConditions conditions;

	public GameObject rotateObj;

	public GameObject doubleObj;

	public GameObject fakeObj;

	public tk2dTextMesh blockCount;

	public GameObject topDown;

	public GameObject bottom;

	public GameObject bottomUp;

	public GameObject bottomDown;

	public GameObject btnBottom;

	private Data.Package editPackage;

	private Data.Level level;

	private float time;

	private bool isCustom;

	/// <summary>
	/// These subscriptions pair with removals in OnLeaveScene; entering twice without leaving would
	/// run each handler twice per command.
	/// </summary>
	public void OnEnterScene(object param)
	{
		conditions.OnGeneratorLevel += OnClickGenerator;
		conditions.OnAddGeneratorLevel += OnClickAddGenerator;
		conditions.OnSaveArtName += OnClickSaveArtName;
		conditions.OnUpdateLevel += OnClickUpdate;
		conditions.OnLevelLoad += OnClickLoad;
		conditions.OnChangeLevel += OnClickChange;
		conditions.OnDeleteLevel += OnClickDelete;
		conditions.OnRandomGeneratorLevel += OnClickRandomGeneratorLevel;
		conditions.OnRandomAddGeneratorLevel += OnClickRandomAddGeneratorLevel;
		conditions.OnRandomUpdateLevel += OnClickRandomUpdateLevel;
		conditions.OnLoadLevelDraw += OnClickLoadLevelDraw;
		conditions.OnLoadRandomDraw += OnClickLoadRandomDraw;
		conditions.OnShuppleIndex += OnClickShuppleIndex;
		conditions.OnOverlapCheck += OnClickOverlap;
		conditions.OnPackageOverlapBlockCheck += OnClickPackageOverlapBlock;
		conditions.OnPorting += OnClickPorting;
		conditions.OnSplitPackage += OnClickSplitPackage;
		conditions.OnMergePackage += OnClickMergePackage;
		editDrawCtrl.onUpdateTileCount += OnUpdateTileCount;
		InitMapInfo();



		// With isCustom starting false, this sets it true and ChangeEditorMode flips it back. The
		// scene therefore opens with the puzzle view active and the drawing board hidden.
		isCustom ^= true;
		ChangeEditorMode();
	}

	public void OnLeaveScene()
	{
		conditions.OnGeneratorLevel -= OnClickGenerator;
		conditions.OnAddGeneratorLevel -= OnClickAddGenerator;
		conditions.OnAddGeneratorLevel -= OnClickAddGenerator;
		conditions.OnLevelLoad -= OnClickLoad;
		conditions.OnChangeLevel -= OnClickChange;
		conditions.OnDeleteLevel -= OnClickDelete;
		conditions.OnSaveArtName -= OnClickSaveArtName;
		conditions.OnUpdateLevel -= OnClickUpdate;

		conditions.OnRandomGeneratorLevel -= OnClickRandomGeneratorLevel;
		conditions.OnRandomAddGeneratorLevel -= OnClickRandomAddGeneratorLevel;
		conditions.OnRandomUpdateLevel -= OnClickRandomUpdateLevel;
		conditions.OnLoadLevelDraw -= OnClickLoadLevelDraw;
		conditions.OnLoadRandomDraw -= OnClickLoadRandomDraw;
		conditions.OnShuppleIndex -= OnClickShuppleIndex;
		conditions.OnOverlapCheck -= OnClickOverlap;
		conditions.OnPackageOverlapBlockCheck -= OnClickPackageOverlapBlock;
		conditions.OnPorting -= OnClickPorting;
		conditions.OnSplitPackage -= OnClickSplitPackage;
		conditions.OnMergePackage -= OnClickMergePackage;
		editDrawCtrl.onUpdateTileCount -= OnUpdateTileCount;


	}



	void ClickBoardInfo()
	{
		Debug.Log("ClickBoardInfo");

		editDrawCtrl.GetBoard();
		editDrawCtrl.DebugBoard();
	}

	void OnEscape()
	{
		Scene.ChangeTo("MainScene", false);
	}



	private void LoadLevel()
	{
		// The puzzle is hidden in drawing mode, so returning here skips loading into it; callers
		// switch mode first.
		if (!puzzleCtrl.gameObject.activeSelf)
		{
			return;
		}

		InitMapInfo();
		puzzleCtrl.LoadLevel(level, false, false, false);
		// Stored nums are zero-based positions, so level 0 is titled "Level - 1".
		title.text = "Level - " + (level.num + 1);
		title.Commit();
		rotateObj.SetActive(level.isRotate);
		doubleObj.SetActive(level.isDouble);
		fakeObj.SetActive(level.isFake);
		blockCount.text = "block : " + level.blockcount;
		// A fresh load always starts with the solution hidden, and Solution then toggles it.
		isSolution = false;
		// Copies the level's art name and its spin and mirror flags back, so a later save or
		// update reuses them.
		conditions.artName = level.artName;
		conditions.isSpin = level.isSpin;
		conditions.isMirror = level.isMirror;
	}




	private void InitMapInfo()
	{
		// Without a current level the board defaults to 9 by 6; otherwise it takes the level's
		// size.
		BlocksCoordinate.coordinate.coordinate.width = level == null ? 9 : level.width;
		BlocksCoordinate.coordinate.coordinate.height = level == null ? 6 : level.height;

		float bannerPositionY = BlockBannerAnchor.GetBannerPositionY();
		btnBottom.transform.localPosition = new Vector3(btnBottom.transform.localPosition.x, bannerPositionY, btnBottom.transform.localPosition.z);

		// The bottom panel's y is the bottomDown marker's local y plus its parent's offset.
		bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, bottomDown.transform.parent.localPosition.y + bottomDown.transform.localPosition.y , bottom.transform.localPosition.z);

		// The puzzle is centred between topDown and bottomUp: topDown at 400 and bottomUp summing
		// to -200 give 100. The draw board is placed on the same spot so both views overlap.
		float puzzleY = (topDown.transform.localPosition.y + bottomUp.transform.parent.localPosition.y + bottomUp.transform.localPosition.y) / 2;
		puzzleCtrl.transform.localPosition = new Vector3(puzzleCtrl.transform.localPosition.x, puzzleY, puzzleCtrl.transform.localPosition.z);
		editDrawCtrl.transform.localPosition = puzzleCtrl.transform.localPosition;


	}

	void Hint()
	{
		puzzleCtrl.UseHint();
	}

	void Solution()
	{
		isSolution = !isSolution;
		puzzleCtrl.Solution(isSolution);
	}

	void Reflash()
	{
		LoadLevel();
	}

	void ReSet()
	{
		editDrawCtrl.ReSet();
	}

	void OnClickGenerator(int index)
	{
		int[][] tempBoard = null;
		int[][] tempBoardColor = null;
		// A ticked custom box forces this on; otherwise the current mode decides whether the drawn
		// board and its colours are used as the level layout.
		isCustom = conditions.isCustom == true ? true : isCustom;
		if (isCustom)
		{
			tempBoard = editDrawCtrl.GetBoard();
			tempBoardColor = editDrawCtrl.GetBoardColor();
		}

		// Plain generation passes an empty art name and -1 as the target. The add and update
		// variants pass the art name and the zero-based level position instead.
		generator.GeneratorLevel(conditions.packageName, conditions.levelCount, conditions.widthMin, conditions.widthMax, 
				conditions.heightMin, conditions.heightMax, conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount, conditions.overlapBlockCount, conditions.isDouble, conditions.isRotate, conditions.isFake, 
			conditions.fakeCount, isCustom, tempBoard, tempBoardColor, false, conditions.isSpin, conditions.isMirror, string.Empty, -1);

		LoadPackage(conditions.packageName);

		// Unlike the add and update handlers, this indexes with index directly rather than index -
		// 1.
		level = editPackage.levels[index];
		// Setting this true and then toggling leaves the puzzle view active, which LoadLevel needs
		// in order to show the result.
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();
	}

	void OnClickAddGenerator(int index)
	{

		int[][] tempBoard = null;
		int[][] tempBoardColor = null;
		isCustom = conditions.isCustom == true ? true : isCustom;
		if (isCustom)
		{
			tempBoard = editDrawCtrl.GetBoard();
			tempBoardColor = editDrawCtrl.GetBoardColor();
		}

		generator.GeneratorLevel(conditions.packageName, conditions.levelCount, conditions.widthMin, conditions.widthMax, 
			conditions.heightMin, conditions.heightMax, conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount, conditions.overlapBlockCount, conditions.isDouble, conditions.isRotate, conditions.isFake, 
			conditions.fakeCount, isCustom, tempBoard, tempBoardColor, false, conditions.isSpin, conditions.isMirror, conditions.artName, index - 1);

		LoadPackage(conditions.packageName);

		level = editPackage.levels[index - 1];
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();
	}

	void OnClickSaveArtName(int index)
	{
		level = editPackage.levels[index - 1];

		generator.SaveArtName(conditions.packageName, conditions.artName, level, index-1, conditions.isSpin, conditions.isMirror);
	}

	void OnClickUpdate(int index)
	{
		// Update에서도 커스텀이 체크 되어있다면 지어진 레벨 디자인을 가져옴
		// 체크 되어있지 않음면 생성 조건에 있는 정보대로 가져옴
		int[][] tempBoard = null;
		int[][] tempBoardColor = null;

		isCustom = conditions.isCustom == true ? true : isCustom;
		if (isCustom)
		{
			tempBoard = editDrawCtrl.GetBoard();
			tempBoardColor = editDrawCtrl.GetBoardColor();
		}

		// Same call as the add path, except that the boolean after the colour board is true.
		generator.GeneratorLevel(conditions.packageName, conditions.levelCount, conditions.widthMin, conditions.widthMax, 
			conditions.heightMin, conditions.heightMax, conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount, conditions.overlapBlockCount, conditions.isDouble, conditions.isRotate, conditions.isFake,
			conditions.fakeCount, isCustom, tempBoard, tempBoardColor, true, conditions.isSpin, conditions.isMirror, conditions.artName, index - 1);

		LoadPackage(conditions.packageName);

		level = editPackage.levels[index - 1];
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();
	}

	void OnClickRandomGeneratorLevel(int index)
	{
		// Random generation takes only the tile range, block count, fake and overlap settings; no
		// board size or drawn board is passed.
		generator.RandomGeneratorLevel(conditions.packageName, conditions.levelCount, conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount, conditions.isFake, conditions.fakeCount, conditions.overlapBlockCount, false, conditions.isSpin, conditions.isMirror, string.Empty, -1);

		LoadPackage(conditions.packageName);

		level = editPackage.levels[index];
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();
	}

	void OnClickRandomAddGeneratorLevel(int index)
	{
		generator.RandomGeneratorLevel(conditions.packageName, conditions.levelCount, conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount, conditions.isFake, conditions.fakeCount, conditions.overlapBlockCount, false, conditions.isSpin, conditions.isMirror, conditions.artName, index - 1);

		LoadPackage(conditions.packageName);

		level = editPackage.levels[index - 1];
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();
	}

	void OnClickRandomUpdateLevel(int index)
	{
		// The boolean after overlapBlockCount is true here and false in the generate and add
		// variants.
		generator.RandomGeneratorLevel(conditions.packageName, conditions.levelCount, conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount, conditions.isFake, conditions.fakeCount, conditions.overlapBlockCount, true, conditions.isSpin, conditions.isMirror, conditions.artName, index - 1);

		LoadPackage(conditions.packageName);

		level = editPackage.levels[index - 1];
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();
	}




	void OnClickLoadLevelDraw(int index)
	{

		Data.Level tempLevel = editPackage.levels[index - 1];
		conditions.blockCount = tempLevel.blockcount;
		conditions.isFake = tempLevel.isFake;
		if (conditions.isFake)
		{
			// Fake pieces are the level's piece rows beyond blockCount: 8 rows with blockcount 6
			// give fakeCount 2.
			conditions.fakeCount = tempLevel.level.GetLength(0) - conditions.blockCount;
		}
		editDrawCtrl.LoadLevelDraw(tempLevel);

		level = editPackage.levels[index - 1];
		// The first toggle shows the puzzle so LoadLevel runs. The second switches back to the
		// drawing board, which now holds the level.
		isCustom = true;
		ChangeEditorMode();
		LoadLevel();

		ChangeEditorMode();
	}

	void OnClickLoadRandomDraw()
	{
		editDrawCtrl.SetRandomBoard(conditions.minBlockTile, conditions.maxBlockTile, conditions.blockCount);
	}


	void OnClickLoad(int index)
	{
		// Only numbers past the end are ignored, and editPackage must already be loaded.
		if (index - 1 >= editPackage.levels.Length)
			return;

		level = editPackage.levels[index - 1];

		LoadLevel();
	}

	void OnClickChange(int index1, int index2)
	{
		generator.ChangeLevel(conditions.packageName, index1 - 1, index2 - 1);
		LoadPackage(conditions.packageName);


		level = editPackage.levels[index1 - 1];
		LoadLevel();
	}

	void OnClickDelete(int index)
	{
		generator.Delete(conditions.packageName, index - 1);
		LoadPackage(conditions.packageName);

		// With no level left there is nothing to show.
		if (editPackage.levels.Length == 0)
			return;

		// When the deleted level was the last one, its position is past the end, so the new last
		// level is shown. Deleting level 5 of 5 leaves 4 levels and shows levels[3].
		if (editPackage.levels.Length - 1 < index - 1)
		{
			level = editPackage.levels[index - 2];
		}
		else
		{
			level = editPackage.levels[index - 1];
		}
		LoadLevel();
	}


	void OnClickShuppleIndex(int index)
	{
		generator.ShuppleIndex(conditions.packageName, index - 1);
		LoadPackage(conditions.packageName);

		level = editPackage.levels[index - 1];
		LoadLevel();
	}


	void OnClickOverlap()
	{
		generator.Overlap(conditions.packageName);
	}

	void OnClickPackageOverlapBlock()
	{
		generator.PackageOverlapBlock(conditions.packageName, conditions.overlapBlockCount);
	}


	/// <summary>
	/// Toggles the view; when it enters drawing mode it also loads the level numbered
	/// conditions.levelIndex into the board.
	/// </summary>
	void OnClickEdit()
	{
		ChangeEditorMode();
		if (isCustom)
		{
			OnClickLoadLevelDraw(conditions.levelIndex);
		}
	}


	void ChangeEditorMode()
	{
		// customCheck and the draw board follow isCustom while the puzzle takes the opposite, so
		// exactly one view is active.
		isCustom = !isCustom;
		customCheck.SetActive(isCustom);
		puzzleCtrl.gameObject.SetActive(!isCustom);
		editDrawCtrl.gameObject.SetActive(isCustom);
	}

	public GameObject customCheck;

	void OnClickPorting()
	{
		generator.Porting(conditions.portingPackage, conditions.porting);
	}

	/// <summary>
	/// Receives the draw controller's tile count text; Commit makes the tk2d mesh show the new
	/// text.
	/// </summary>
	void OnUpdateTileCount(string tileCount)
	{
		currentTileCount.text = tileCount;
		currentTileCount.Commit();
	}

	void OnClickSplitPackage()
	{
		generator.SplitPackageToEachLevel(conditions.packageName);
	}

	void OnClickMergePackage()
	{
		generator.MergeLevelToPackage(conditions.mergePackageName);
	}

	#endregion
}
