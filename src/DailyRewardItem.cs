/*
 * Fills one day's cell in a seven-day reward strip and plays its claim animation. InitDay stores
 * the day, looks up the coin amount and icon from fixed tables, styles the cell as today or as
 * another day, and shows the check when DailyReward reports that day as already received.
 * GainReward then runs a coroutine that hides the amount, fades in the check, credits the coins
 * after a second (doubled on request), marks today's reward and passes the coin icon's world
 * position to the callback. The coroutine uses the stored coin value, so InitDay must run first.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using SeltaVex;

public class DailyRewardItem : BMRecycler 
{
	public tk2dSprite bg;
	public tk2dSprite coinIcon;
	public tk2dTextMesh dayText;
	public tk2dTextMesh coinText;
	public GameObject check;
	public GameObject light;
	
	private int dayValue;
	private int coinValue;
	//-------------------------------------------------------------------------
	public void InitDay( int day, bool today )
	{
		// Only day 0 is rejected. Days outside 1 to 7 still pass and get 0 coins and an empty icon
		// name from the lookups below.
		Debugger.Assert( day != 0 );

		this.dayValue = day;

		this.coinValue = GetCoinCount( day );

		this.coinIcon.spriteName = GetCoinIcon( day );

		this.coinText.text = this.coinValue.ToString();

		// Today gets an opaque yellow background with the light on, and every other day gets a
		// white background at alpha 0.3 with the light off.
		if( today )
		{
			this.dayText.text = "Today!";
			this.dayText.color = new Color( 1.0f, 0.933333337f, 0, 1 );

			this.bg.color = new Color( 1.0f, 0.894117653f, 0.172549024f, 1 );

			this.light.SetActive( true );
		}
		else
		{
			this.dayText.text = string.Format( "Day{0}", day );
			this.dayText.color = new Color( 0.627451f, 0.74509805f, 1.0f, 1 );

			this.bg.color = new Color( 1.0f, 1.0f, 1.0f, 0.3f );

			this.light.SetActive( false );
		}

		// The check reflects stored state, so a cell rebuilt after claiming still shows it.
		if( DailyReward.HasRecivedReward( day ) )
		{
			this.check.SetActive( true );
		}
		else
		{
			this.check.SetActive( false );
		}
	}
	
	//-------------------------------------------------------------------------
	public void GainReward(bool isDouble, System.Action<Vector3> callback )
	{
		StartCoroutine( CoGainReward(isDouble, callback) );
	}
	
	//-------------------------------------------------------------------------
	private IEnumerator CoGainReward(bool isDouble, System.Action<Vector3> callback )
	{
		// The amount text is hidden first, so only the check animates in its place.
		coinText.gameObject.SetActive( false );

		yield return new WaitForSeconds( 0.1f );

		this.check.SetActive( true );

		this.check.FadeIn( 1.0f, 1.0f, null );

		yield return new WaitForSeconds( 1.0f );

		// Day 3 is worth 50 coins, so the doubled claim credits 100.
		if( isDouble )
			Wallet.Gain( "coin", this.coinValue * 2, null );
		else
			Wallet.Gain( "coin", this.coinValue, null );

		// The day is marked only after the wallet credit, and the callback runs after both.
		DailyReward.MarkTodayReward();

		if( callback != null )
			callback( this.coinIcon.transform.position );

		yield return null;
	}
	
	//-------------------------------------------------------------------------
	private int GetCoinCount( int day )
	{
		// 1: 10
		// 2: 20
		// 3: 50
		// 4: 30
		// 5: 40
		// 6: 50
		// 7: 100

		int coin = 0;

		// The table does not rise steadily: day 3 pays 50, more than days 4 and 5, and any day not
		// listed keeps 0.
		switch( day )
		{
			case 1: coin = 10; break;
			case 2: coin = 20; break;
			case 3: coin = 50; break;
			case 4: coin = 30; break;
			case 5: coin = 40; break;
			case 6: coin = 50; break;
			case 7: coin = 100; break;
		}

		return coin;
	}
	
	//-------------------------------------------------------------------------
	private string GetCoinIcon( int day )
	{
		string iconName = string.Empty;

		// The icon tier follows the coin table: both 50-coin days use img_coin02, day 7 uses
		// img_coin04, and the rest use img_coin01.
		switch( day )
		{
			case 1: iconName = "img_coin01"; break;
			case 2: iconName = "img_coin01"; break;
			case 3: iconName = "img_coin02"; break;
			case 4: iconName = "img_coin01"; break;
			case 5: iconName = "img_coin01"; break;
			case 6: iconName = "img_coin02"; break;
			case 7: iconName = "img_coin04"; break;
		}

		return iconName;
	}
}
