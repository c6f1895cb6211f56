/*
 * Holds the level editor's generation conditions, set in the inspector, and relays editor commands
 * as events. Each public method raises its matching Action only when a subscriber is attached, so
 * a call with no listener does nothing. The scene handler subscribes on scene entry and reads
 * these fields when a command fires. It also writes some of them back, such as levelLength,
 * prevPackageName, artName, the spin and mirror flags and the fake settings.
 */
using UnityEngine;
using System;


public class EditLevelConditions : MonoBehaviour
{
	/// <summary>
	/// Level number used when the edit toggle switches to drawing mode, to load that level into the
	/// drawing board.
	/// </summary>
	[HideInInspector]
	public int levelIndex;

	/// <summary>
	/// Set to the loaded package's level count after each package load; it is zero when the package
	/// file is missing.
	/// </summary>
	[HideInInspector]
	public int levelLength;

	public bool isCustom;

	public bool isFake;

	public bool isMirror;

	[HideInInspector]
	public bool isDouble;

	public bool isRotate;

	[HideInInspector]
	public bool isSpin;

	/// <summary>
	/// Extra pieces beyond blockCount. Loading a fake level into the drawing board overwrites this
	/// with the level's piece rows minus blockCount.
	/// </summary>
	public int fakeCount = 1;

	/// <summary>
	/// Last package name acted on; the scene handler reloads the package whenever packageName
	/// differs from this.
	/// </summary>
	[HideInInspector]
	public string prevPackageName;

	public int levelCount = 1;

	public string packageName;

	public string artName;

	[HideInInspector]
	public string packageTextName;

	public string portingPackage;

	public string porting;

	/// <summary>
	/// Name passed on its own to the merge command, separately from packageName.
	/// </summary>
	[HideInInspector]
	public string mergePackageName;


	/// <summary>
	/// The size ranges and block settings go straight to the generator; the random generator uses
	/// only the tile range, blockCount and overlapBlockCount from this group.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	public int widthMin = 5;

	[HideInInspector]
	[SerializeField]
	public int widthMax = 5;

	[HideInInspector]
	[SerializeField]
	public int heightMin = 5;

	[HideInInspector]
	[SerializeField]
	public int heightMax = 5;

	[HideInInspector]
	[SerializeField]
	public int minBlockTile = 4;

	[HideInInspector]
	[SerializeField]
	public int maxBlockTile = 6;

	[HideInInspector]
	[SerializeField]
	public int blockCount = 6;

	/// <summary>
	/// Also the threshold passed to the package-wide overlap block check.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	public int overlapBlockCount = 999;


	// ------ Event ----------------
	public Action<int> OnLevelLoad;

	public Action<int> OnDeleteLevel;

	/// <summary>
	/// Carries two level numbers; the handler subtracts one from each before passing them to the
	/// generator.
	/// </summary>
	public Action<int,int> OnChangeLevel;

	public Action<int> OnGeneratorLevel;

	public Action<int> OnAddGeneratorLevel;

	public Action<int> OnSaveArtName;

	public Action<int> OnUpdateLevel;

	public Action<int> OnRandomGeneratorLevel;

	public Action<int> OnRandomAddGeneratorLevel;

	public Action<int> OnRandomUpdateLevel;

	public Action<int> OnLoadLevelDraw;

	public Action OnLoadRandomDraw;

	public Action<int> OnShuppleIndex;

	public Action OnOverlapCheck;

	public Action OnBackUp;

	public Action OnSortNumber;

	public Action OnTwoOverlapPackage;

	public Action OnPackageOverlapBlockCheck;

	public Action OnPorting;

	public Action OnSplitPackage;

	public Action OnMergePackage;

	/// <summary>
	/// Every raiser below follows this pattern: the null check makes the command a no-op until a
	/// handler subscribes.
	/// </summary>
	public void LoadLevel(int index)
	{
		if (OnLevelLoad != null)
			OnLevelLoad(index);
	}

	public void ChangeLevel(int index, int index2)
	{
		if(OnChangeLevel != null)
			OnChangeLevel(index, index2);
	}

	public void DeleteLevel(int index)
	{
		if(OnDeleteLevel != null)
			OnDeleteLevel(index);
	}

	public void ShuppleIndex(int index)
	{
		if(OnShuppleIndex != null)
			OnShuppleIndex(index);
	}

	public void GeneratorLevel(int index)
	{
		if(OnGeneratorLevel != null)
			OnGeneratorLevel(index);
	}

	public void AddGeneratorLevel(int index)
	{
		if(OnAddGeneratorLevel != null)
			OnAddGeneratorLevel(index);
	}

	public void SaveArtName(int index)
	{
		if(OnSaveArtName != null)
			OnSaveArtName(index);
	}

	public void UpdateLevel(int index)
	{
		if(OnUpdateLevel != null)
			OnUpdateLevel(index);
	}

	public void RandomGeneratorLevel(int index)
	{
		if(OnRandomGeneratorLevel != null)
			OnRandomGeneratorLevel(index);
	}

	public void RandomAddGeneratorLevel(int index)
	{
		if(OnRandomAddGeneratorLevel != null)
			OnRandomAddGeneratorLevel(index);
	}

	public void RandomUpdateLevel(int index)
	{
		if(OnRandomUpdateLevel != null)
			OnRandomUpdateLevel(index);
	}

	public void LoadLevelDraw(int index)
	{
		if(OnLoadLevelDraw != null)
			OnLoadLevelDraw(index);
	}

	public void LoadRandomDraw()
	{
		if(OnLoadRandomDraw != null)
			OnLoadRandomDraw();
	}

	public void OverlapCheck()
	{
		if(OnOverlapCheck != null)
			OnOverlapCheck();
	}

	public void SortNumber()
	{
		if(OnSortNumber != null)
			OnSortNumber();
	}

	public void TwoOverlapPackage()
	{
		if(OnTwoOverlapPackage != null)
			OnTwoOverlapPackage();
	}

	public void PackageOverlapBlockCheck()
	{
		if(OnPackageOverlapBlockCheck != null)
			OnPackageOverlapBlockCheck();
	}

	public void Porting()
	{
		if(OnPorting != null)
			OnPorting();
	}

	public void SplitPackage()
	{
		if(OnSplitPackage != null)
			OnSplitPackage();
	}

	public void MergePackage()
	{
		if(OnMergePackage != null)
			OnMergePackage();
	}
}
