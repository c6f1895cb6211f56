/*
 * Draws one package button for a mode, showing either its unlock price or its progress. On click,
 * a locked package opens BuyPackagePopup unless the cheat flag is set. An open package, or a
 * locked one with cheats on, becomes the current package on the shared data root, and the scene
 * changes to the level scene. The popup's bool result decides whether the package scene is
 * refreshed.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Data;

public class PackageItem : BMRecycler 
{
	public tk2dSprite bg;
	public tk2dSprite packageInfoIcon;
	public tk2dTextMesh packageName;
	public tk2dTextMesh packageInfoText;
	public tk2dTextMesh unlockCoinText;
	public GameObject packageInfo;
	public GameObject unlockInfo;
	public BoxCollider boxCollider;

	private Data.Package package;
	private GAME_MODE gameMode;

	//-------------------------------------------------------------------------
	public void SetData( GAME_MODE _gameMode, Data.Package _package )
	{
		gameMode = _gameMode;
		package = _package;

		if( package.record.isLocked )
		{
			packageInfo.SetActive( false );
			unlockInfo.SetActive( true );

			// A locked package shows only the gray background and its unlock price.
			bg.spriteName = "pack_gray";

			unlockCoinText.text = package.unlockCoin.ToString();
		}
		else
		{
			packageInfo.SetActive( true );
			unlockInfo.SetActive( false );

			bg.spriteName = GetPackageBgName();

			// A cleared package shows a crown at 0.9 scale, and any other package shows a star at
			// full scale.
			if( package.record.isClear )
			{
				packageInfoIcon.spriteName = "icon_crown";
				packageInfoIcon.transform.localScale = Vector3.one * 0.9f;
			}
			else
			{
				packageInfoIcon.spriteName = "icon_star";
				packageInfoIcon.transform.localScale = Vector3.one;
			}

			packageName.text = package.display;

			// Names longer than 8 characters shrink to 0.85 scale with tighter spacing. A
			// 9-character name is shrunk, and an 8-character one is not.
			if( package.display.Length > 8 )
			{
				packageName.scale = Vector3.one * 0.85f;
				packageName.Spacing = -0.02f;
			}
			else
			{
				packageName.scale = Vector3.one;
				packageName.Spacing = 0.02f;
			}
			
			// Progress is shown as clears over the total number of levels, for example "3/20".
			packageInfoText.text = string.Format( "{0}/{1}", package.ClearCount(-1), package.levels.Length );
		}
	}

	//-------------------------------------------------------------------------
	private string GetPackageBgName()
	{
		string bg = string.Empty;

		switch( gameMode )
		{
			case GAME_MODE.CLASSIC: bg = "pack_green"; break;
			case GAME_MODE.ART: bg = "pack_pink"; break;
			case GAME_MODE.SPIN: bg = "pack_blue"; break;
			case GAME_MODE.MIRROR: bg = "pack_purple"; break;
			default: bg = "pack_yellow"; break;
		}

		return bg;
	}

	//-------------------------------------------------------------------------
	void OnClickPackage()
	{
		BMSoundHelper.Play( "se_btnclick", false, 1.0f );

		if( package.record.isLocked )
		{
			if( Profile.IsEnableCheat == false )
			{
				Scene.ShowPopup( "BuyPackagePopup", package, 
				(object result)=> 
				{
					// BuyPackagePopup closes with true after a purchase and with false on close or
					// escape, so only a purchase refreshes the scene.
					bool isClear = (bool) result;
					if( isClear )
					{
						Scene.SendMessage<PackageSceneHandler>("RefreshPackageScene", null, SendMessageOptions.RequireReceiver);
					}
				} ); 
			}
			else
			{
				ChangeToLevelScene();
			}
		}
		else
		{
			ChangeToLevelScene();
		}
	}

	//-------------------------------------------------------------------------
	private void ChangeToLevelScene()
	{
		// LevelItem reads currentPackage to space its reward levels, so this assignment must come
		// before the level scene builds its items.
		DataContainer<Data.Root>.Data.currentPackage = package;
		Scene.ChangeTo( "LevelScene", gameMode );
	}
}
