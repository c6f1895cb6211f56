/*
 * Draws one level button in the level grid from a game mode and level data. On click it stores the
 * level as current and changes to the play scene with that mode. Locked levels get a gray
 * background, hide their number and show either a reward icon or a lock, and their collider is off
 * unless the cheat flag is set. Unlocked levels get a background coloured by mode and show the
 * reward icon or a two-digit number, and a cleared level always shows the star and its number.
 * Reward spacing comes from IsRewardLevel, which reads the current package from the shared data
 * root.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Data;

public class LevelItem : BMRecycler 
{
	public tk2dSprite bg;
	public tk2dSprite icon;
	public tk2dTextMesh levelText;
	public GameObject starIcon;
	public BoxCollider boxCollider;

	private Data.Level level;
	private GAME_MODE gameMode;

	//-------------------------------------------------------------------------
	public void SetData( GAME_MODE _gameMode, Data.Level _level )
	{
		gameMode = _gameMode;
		level = _level;

		// The collider is turned back on at each call, so a previous locked state cannot leave it
		// disabled.
		boxCollider.enabled = true;

		if( level.record.locked )
		{
			if( Profile.IsEnableCheat == false )
				boxCollider.enabled = false;

			levelText.gameObject.SetActive( false );

			bg.spriteName = "level_gray";
			icon.gameObject.SetActive( true );

			if( IsRewardLevel() )
			{
				// In a CLASSIC-mode Classic_novice package, every tenth level shows a gift except
				// the package's last level. With 30 levels, num 9 (shown as 10) gets a gift and
				// num 29 falls through.
				if( (level.num + 1) % 10 == 0 && 
					gameMode == GAME_MODE.CLASSIC && 
					DataContainer<Data.Root>.Data.currentPackage.name == "Classic_novice" &&
					level.num != DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1 )
				{
					icon.spriteName = "icon_gift";
					icon.transform.localScale = Vector3.one * 0.9f;
				}
				else if( (level.num + 1) % 20 == 0 &&
					     level.num != DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1 )
				{
					icon.spriteName = "icon_gift";
					icon.transform.localScale = Vector3.one * 0.9f;
				}
				else
				{
					// Only the package's last level can reach this branch, because every other
					// reward level meets one of the two gift tests above. A 40-level package in
					// another mode gives a gift at num 19 and a crown at num 39.
					icon.spriteName = "icon_crown";
					icon.transform.localScale = Vector3.one;
				}
			}
			else
			{
				icon.spriteName = "icon_lock02";
				icon.transform.localScale = Vector3.one;
			}

			starIcon.SetActive( false );
		}
		else
		{
			// GetLevelBgName picks the colour from gameMode, and unknown modes get yellow.
			bg.spriteName = GetLevelBgName();

			if( IsRewardLevel() )
			{
				levelText.gameObject.SetActive( false );
				icon.gameObject.SetActive( true );

				if( (level.num + 1) % 10 == 0 && 
					gameMode == GAME_MODE.CLASSIC && 
					DataContainer<Data.Root>.Data.currentPackage.name == "Classic_novice" &&
					level.num != DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1)
				{
					icon.spriteName = "icon_gift";
					icon.transform.localScale = Vector3.one * 0.9f;
				}
				else if( (level.num + 1) % 20 == 0 &&
					     level.num != DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1 )
				{
					icon.spriteName = "icon_gift";
					icon.transform.localScale = Vector3.one * 0.9f;
				}
				else
				{
					icon.spriteName = "icon_crown";
					icon.transform.localScale = Vector3.one;
				}
			}
			else
			{
				levelText.gameObject.SetActive( true );
				// D2 pads to two digits: num 4 shows "05", and num 99 shows "100" because D2 does
				// not truncate.
				levelText.text = string.Format("{0:D2}", level.num + 1);
				icon.gameObject.SetActive( false );
			}

			// A cleared level overrides the reward icon, so a cleared reward level shows the star
			// and number instead.
			if( level.record.isClear )
			{
				starIcon.SetActive( true );
				icon.gameObject.SetActive( false );

				levelText.gameObject.SetActive( true );
				levelText.text = string.Format("{0:D2}", level.num + 1);
			}
			else
			{
				starIcon.SetActive( false );
			}
		}
	}

	//-------------------------------------------------------------------------
	private string GetLevelBgName()
	{
		string bg = string.Empty;

		switch( gameMode )
		{
			case GAME_MODE.CLASSIC: bg = "level_green"; break;
			case GAME_MODE.ART: bg = "level_pink"; break;
			case GAME_MODE.SPIN: bg = "level_blue"; break;
			case GAME_MODE.MIRROR: bg = "level_purple"; break;
			default: bg = "level_yellow"; break;
		}

		return bg;
	}

	//-------------------------------------------------------------------------
	private bool IsRewardLevel()
	{
		// Reward levels fall every 20 levels by default, or every 10 in the CLASSIC-mode
		// Classic_novice package. For example, num 19 gives (19+1) % 20 == 0, which is true.
		int diff = 20;

		if( gameMode == GAME_MODE.CLASSIC && DataContainer<Data.Root>.Data.currentPackage.name == "Classic_novice" )
			diff = 10;

		if( (level.num + 1) % diff == 0 )
		{
			return true;
		}

		return false;
	}

	//-------------------------------------------------------------------------
	private void OnClickLevel()
	{
		BMSoundHelper.Play( "se_btnclick", false, 1.0f );

		// The level is written to the shared root before ChangeTo is called.
		DataContainer<Data.Root>.Data.currentLevel = level;

		Scene.ChangeTo( "PlayScene", gameMode );
	}
}
