/*
 * Shows one special-quest tile with a clear or locked state, plus a one-time unlock effect.
 * InitItem keeps the level and shows the given sprite with the "open" animation if the level is
 * cleared, or the lock, the button and "idle" if it is not. Clicking makes the level current,
 * closes the quest popup and starts play in SPECIAL_QUEST mode. StartEffect saves an
 * unlock-animation flag, plays the effect and calls back after 1.1 seconds.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Data;
using PriveLio.Diagnostics;

public class SpecialQuestItem : BMRecycler 
{
	public tk2dSprite clearImage;
	public tk2dSprite lockImage;
	public GameObject button;
	public GameObject effect;
	public Animator itemAnimator;

	private Data.Level level;

	//-------------------------------------------------------------------------
	public void InitItem( Data.Level lv, string spriteName )
	{
		Debugger.Assert( lv != null );
		// Only the empty string is rejected here, and a null spriteName passes the assert.
		Debugger.Assert( spriteName != string.Empty );

		level = lv;

		if( level.record.isClear )
		{
			clearImage.spriteName = spriteName;

			clearImage.gameObject.SetActive( true );
			lockImage.gameObject.SetActive( false );

			button.SetActive( false );

			itemAnimator.Play( "open" );
		}
		else
		{
			clearImage.gameObject.SetActive( false );
			lockImage.gameObject.SetActive( true );

			button.SetActive( true );

			itemAnimator.Play( "idle" );
		}
	}

	//-------------------------------------------------------------------------
	private void OnClickItem()
	{
		BMSoundHelper.Play( "se_btnclick", false, 1.0f );

		DataContainer<Data.Root>.Data.currentLevel = level;

		// The popup is closed first, then the scene change starts with the special-quest mode.
		Scene.ClosePopup( "SpecialQuestPopup", null );
		Scene.ChangeTo( "PlayScene", GAME_MODE.SPECIAL_QUEST );
	}

	//-------------------------------------------------------------------------
	public void StartEffect( System.Action callback )
	{
		StartCoroutine( CoEffect(callback) );
	}

	//-------------------------------------------------------------------------
	private IEnumerator CoEffect( System.Action callback )
	{
		// The flag is saved before the effect plays, so it persists even if the coroutine is cut
		// short.
		level.record.isUnlockAnimation = true;
		level.SaveContext();

		effect.SetActive( true );

		itemAnimator.Play( "play" );

		// 1.1 seconds is the delay between starting "play" and running the callback.
		yield return new WaitForSeconds( 1.1f );

		if( callback != null )
			callback();
	}
}
