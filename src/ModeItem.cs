/*
 * Draws one game-mode button from a GAME_MODE, taking its background, name and icon from fixed
 * switch tables. On click it stops the mode scene's jelly animation and changes to the package
 * scene with that mode. Whether a mode counts as open depends on comparing the first package's
 * ClearCount(-1) with a threshold for each mode, where -1 means the mode never opens. A closed
 * non-classic mode shows "Coming Soon!" and a mask and loses its collider, and the name moves up
 * to make room for the description.
 */
using UnityEngine;
using PriveLio;

public class ModeItem : BMRecycler 
{
	public tk2dSprite bg;
	public tk2dSprite modeIcon;
	public tk2dSprite modeIconBg;
	public tk2dTextMesh name;
	public tk2dTextMesh desc;
	public GameObject modeImage;
	public GameObject modeMask;
	public BoxCollider boxCollider;

	private GAME_MODE gameMode;

	//-------------------------------------------------------------------------
	public void SetData( GAME_MODE _gameMode )
	{
		gameMode = _gameMode;

		bg.spriteName = GetModeBgName();
		name.text = GetModeName();

		// The collider and mask are reset at each call, before the unlock test may change them
		// again.
		boxCollider.enabled = true;
		modeMask.SetActive( false );

		modeIcon.spriteName = GetModeIconName();

		// Only Spin's icon background is turned 45 degrees and shrunk to 0.75 scale. The other
		// modes are set back to no rotation and full scale.
		if( gameMode == GAME_MODE.SPIN )
		{
			modeIconBg.transform.localEulerAngles = new Vector3( 0, 0, 45.0f );
			modeIconBg.transform.localScale = Vector3.one * 0.75f;
		}
		else
		{
			modeIconBg.transform.localEulerAngles = new Vector3( 0, 0, 0.0f );
			modeIconBg.transform.localScale = Vector3.one;
		}

		int unlockLevel = GetUnlockLevel();
		// Classic and Art have a threshold of 0, so any non-negative clear count opens them. Spin
		// and Mirror return -1 and always fail the second test.
		if( DataContainer<Data.Root>.Data.packages[0].ClearCount(-1) >= unlockLevel && unlockLevel != -1 )
		{
			desc.gameObject.SetActive( false );
			name.transform.localPosition = new Vector3( 0.93f, 0, -0.1f );
		}
		else
		{
			desc.gameObject.SetActive( true );
			name.transform.localPosition = new Vector3( 0.93f, 0.28f, -0.1f );

			// Only a non-classic mode is masked and blocked, and this is the only place desc.text
			// is set.
			if( gameMode != GAME_MODE.CLASSIC )
			{
				boxCollider.enabled = false;
				modeMask.SetActive( true );
				desc.text = string.Format( "Coming Soon!" );
			}
		}
	}

	//-------------------------------------------------------------------------
	private int GetUnlockLevel()
	{
		// A mode not listed in the switch keeps 0 and so counts as open, the same as Classic.
		int unlockLevel = 0;

		switch( gameMode )
		{
			case GAME_MODE.CLASSIC: unlockLevel = 0; break;
			case GAME_MODE.ART: unlockLevel = 0; break;
			case GAME_MODE.SPIN: unlockLevel = -1; break;
			case GAME_MODE.MIRROR: unlockLevel = -1; break;
		}

		return unlockLevel;
	}

	//-------------------------------------------------------------------------
	private string GetModeBgName()
	{
		string bg = string.Empty;
		
		switch( gameMode )
		{
			case GAME_MODE.CLASSIC: bg = "mode_green"; break;
			case GAME_MODE.ART: bg = "mode_pink"; break;
			case GAME_MODE.SPIN: bg = "mode_blue"; break;
			case GAME_MODE.MIRROR: bg = "mode_purple"; break;
			default: bg = "mode_yellow"; break;
		}
		
		return bg;
	}
	
	//-------------------------------------------------------------------------
	private string GetModeName()
	{
		string modeName = string.Empty;
		
		switch( gameMode )
		{
			case GAME_MODE.CLASSIC: modeName = "Classic"; break;
			case GAME_MODE.ART: modeName = "Art"; break;
			case GAME_MODE.SPIN: modeName = "Spin"; break;
			case GAME_MODE.MIRROR: modeName = "Mirror"; break;
			// Any mode not listed falls back to the "Coming Soon" label, the yellow background and
			// the lock icon.
			default: modeName = "Coming Soon"; break;
		}
		
		return modeName;
	}

	//-------------------------------------------------------------------------
	private string GetModeIconName()
	{
		string iconName = string.Empty;
		
		switch( gameMode )
		{
			case GAME_MODE.CLASSIC: iconName = "mode_classic" ; break;
			case GAME_MODE.ART: iconName = "mode_art" ; break;
			case GAME_MODE.SPIN: iconName = "mode_spin"; break;
			case GAME_MODE.MIRROR: iconName = "mode_mirror"; break;
			default: iconName = "icon_lock02"; break;
		}
		
		return iconName;
	}

	//-------------------------------------------------------------------------
	private void OnClickMode()
	{
		BMSoundHelper.Play( "se_btnclick", false, 1.0f );

		// The animation stop is sent before the scene change is requested.
		Scene.SendMessage<ModeSceneHandler>( "StopJellyAnimation", null, SendMessageOptions.RequireReceiver );

		Scene.ChangeTo( "PackageScene", gameMode );
	}
}
