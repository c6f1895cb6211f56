/*
 * Runs the level selection scene for the current package. On entry it makes sure a package is
 * chosen and its first level unlocked, sizes the pager into pages of group levels and restores the
 * saved page. The pager calls OnUpdateLevel for each slot, which hides slots past the last level
 * and gives the rest their level data and the game mode received on entry. Back and escape return
 * to the package scene with that mode.
 */
using UnityEngine;

using PriveLio.Diagnostics;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IScrollLevel, IHandlerBase, IScrollPage
{

	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh title;

	public tk2dUIScrollPage pager;

	public tk2dUIScrollableArea scrollableArea;

	public GameObject bottom;




	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollPage != null, "LevelSceneHandler OnChangedPage");
		PriveLio.Diagnostics.Debugger.Assert(page != null, "LevelSceneHandler OnChangedPage");

	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollPage != null, "LevelSceneHandler OnUpdatePage");
		PriveLio.Diagnostics.Debugger.Assert(page != null, "LevelSceneHandler OnUpdatePage");
	}



	public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollPage != null, "LevelSceneHandler OnUpdateLevel");
		PriveLio.Diagnostics.Debugger.Assert(level != null, "LevelSceneHandler OnUpdateLevel");

		// Slots whose index lies past the package's last level are disabled rather than filled.
		if (levelIndex >= DataContainer<Data.Root>.Data.currentPackage.levels.Length)
		{
			enable = false;
			return;
		}

		enable = true;
		var levelItem = level.GetComponent<LevelItem>();
		levelItem.SetData(gameMode, DataContainer<Data.Root>.Data.currentPackage.levels[levelIndex]);
	}




	#region IHandlerBase implementation

	public void DoDataExchange()
	{
		
	}

	#endregion

	#region IGameScene implementation

	private GAME_MODE gameMode;

	public void OnEnterScene(object param)
	{
		if( PriveLio.IO.BMSoundHelper.IsPlaying(Director.mainBgmName) == false)
		{
			PriveLio.IO.BMSoundHelper.PlayBGM(Director.mainBgmName, 0, true, true);
		}

		// The scene parameter must be a boxed GAME_MODE; any other value makes the cast throw.
		gameMode = (GAME_MODE)param;


		// Falls back to the first package when none has been chosen.
		if (DataContainer<Data.Root>.Data.currentPackage == null)
		{
			DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages[0];
		}

		// The first level is always playable, and unlocking it is saved at once.
		if( DataContainer<Data.Root>.Data.currentPackage.levels[0].record.locked )
		{
			DataContainer<Data.Root>.Data.currentPackage.levels[0].record.locked = false;
			DataContainer<Data.Root>.Data.currentPackage.levels[0].SaveContext();
		}

		var pkg = DataContainer<Data.Root>.Data.currentPackage;
		// Ceiling of levels divided by group: 45 levels with group 20 give 2 full pages plus 1.
		int pageCount = (DataContainer<Data.Root>.Data.currentPackage.levels.Length % group == 0) ? DataContainer<Data.Root>.Data.currentPackage.levels.Length / group : (DataContainer<Data.Root>.Data.currentPackage.levels.Length / group) + 1;
		pager.PageCount = pageCount;
		pager.ChangePage(pkg.record.page, false, 0.5f);

		title.text = DataContainer<Data.Root>.Data.currentPackage.display;


		// 특수 퀘스트 언락 조건 체크 하여
		if( DataContainer<Data.Root>.Data.packages[0].ClearCount() >= 10 && !DataContainer<Data.Root>.Data.options.record.sawSpecialQuestUnlockAni && !PlayerPrefs.HasKey("SpecialQuestAnimation") )
		{
			{
				// The popup appears only after 10 clears in the first package, and only while
				// neither the saved flag nor the PlayerPrefs key marks it as seen. A true result
				// returns to the main scene.
				Scene.ShowPopup("ModeOpenPopup", GAME_MODE.SPECIAL_QUEST, delegate(object result) {
					if( (bool)result == true)
					{
						// 메인으로 가서
						Scene.ChangeTo("MainScene", false);
					}
				});
			}
		}


	}

	public void OnLeaveScene()
	{
	}

	#endregion

	// UI
	private void OnClickBack()
	{
		PriveLio.IO.BMSoundHelper.Play("se_btnclick", false);
		PriveLio.Diagnostics.Debugger.Assert(DataContainer<Data.Root>.Data.currentPackage != null, "currentPackage : null");
		Scene.ChangeTo ("PackageScene", gameMode);
	}

	private void OnEscape()
	{
		Scene.ChangeTo("PackageScene", gameMode);
	}

	public const int width = 4;
	public const int height = 5;
	/// <summary>
	/// Levels per page, 4 by 5 = 20, also used to compute the page count.
	/// </summary>
	public const int group = width * height;
}
