/*
 * Shows a popup that offers to unlock a locked package for coins. OnEnterPopup receives the
 * package as its parameter, stores it, and fills in the name and both price texts. OnClick_buy
 * later reads that stored package, so it relies on OnEnterPopup having run first. When the wallet
 * holds too few coins, it opens the store popup unless that popup is already the current one.
 * Otherwise it unlocks and saves the package record, spends and saves the coins, refreshes the
 * coin overlay and closes itself with true, while close and escape close with false.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Data;

public class BuyPackagePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase 
{
	[SerializeField] Camera cam;
	[SerializeField] GameObject curtain;

	public tk2dTextMesh nameText;
	public tk2dTextMesh coinCount;
	public tk2dTextMesh itemPrice;
	public TopOverlayHandler coinInfo;

	private Data.Package data;

	//-------------------------------------------------------------------------
	public void DoDataExchange ()
	{
	}

	//-------------------------------------------------------------------------
	public void OnEnterPopup( object param )
	{
		BMSoundHelper.Play( "pop_up", false, 1.0f );

		// The cast throws if param is not a Data.Package, and a null param leaves data null, so
		// the next line fails on it.
		data = (Data.Package) param;

		nameText.text = data.display;
		// {0:n0} adds group separators, so an unlockCoin of 1500 shows as 1,500 in an English
		// culture.
		coinCount.text = string.Format( "You need ^CFFED00FF{0:n0} ^CFFFFFFFFcoins\n to unlock this package.", data.unlockCoin );
		itemPrice.text = string.Format( "Unlock Now!        {0:n0}", data.unlockCoin );
	}

	//-------------------------------------------------------------------------
	public void OnWillLeavePopup ()
	{
		BMSoundHelper.Play( "pop_down", false, 1.0f );
	}

	//-------------------------------------------------------------------------
	public void OnLeavePopup ()
	{

	}

	//-------------------------------------------------------------------------
	void OnClick_buy()
	{
		BMSoundHelper.Play( "se_btnclick", false, 1.0f );

		// If this conversion throws, nothing below runs, and the record and wallet stay unchanged.
		int coin = System.Convert.ToInt32( data.unlockCoin );

		// An equal balance is enough: with 100 coins and a price of 100, the else branch runs and
		// the balance drops to 0.
		if( coin > Wallet.GetItemCount("coin") )
		{
			// This stops a second StorePopup from being stacked on top of one that is already
			// showing.
			if( Scene.IsPopupOpen() && Scene.CurrentPopup().name.Equals( "StorePopup" ) )
				return;

			Scene.ShowPopup( "StorePopup", null, null );
		}
		else
		{
			BMSoundHelper.Play( "package_unlock", false, 1.0f );

			// The record is marked both unlocked and newly unlocked, then persisted through
			// SaveContext before the coins are spent.
			data.record.isLocked = false;
			data.record.isNewUnlock = true;
			data.SaveContext();

			Wallet.Use( "coin", coin, null );
			Wallet.Save();

            coinInfo.coin.UpdateCoin( false );

			DWATTHelper.logEvent( "BuyPackage", new object[]{data.name, string.Empty} );

			// True is the result that PackageItem's popup callback casts to bool, and it makes
			// that callback refresh the package scene.
			Scene.ClosePopup( "BuyPackagePopup", true );
		}
	}

	//-------------------------------------------------------------------------
	void OnClick_close()
	{
		BMSoundHelper.Play( "se_btnclick", false, 1.0f );

		// False tells that same callback to skip the refresh.
		Scene.ClosePopup( "BuyPackagePopup", false );
	}

	//-------------------------------------------------------------------------
	void OnEscape()
	{
		Scene.ClosePopup( "BuyPackagePopup", false );
	}
}
