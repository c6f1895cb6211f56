/*
 * Draws one store row for a ShopItem and starts the purchase when it is clicked. SetData picks the
 * icon and its x offset by product id, shows the full name for "adsfree" and only the first word
 * otherwise, and adds a price label and a badge for two ids. On click the scene is locked and a
 * purchase is requested. On success each reward is credited and saved, ads are stopped, and the
 * static OnCompleteBuy is raised with the item id and the icon's world position, and the scene is
 * unlocked in either case.
 */
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class StoreItem : BMRecycler 
{
	public tk2dSprite icon;
	public tk2dSprite badge;
	public tk2dTextMesh itemName;
	public tk2dTextMesh priceText;
	public BoxCollider boxCollider;

	/// <summary>
	/// This is static, so one listener serves every StoreItem, and a new assignment replaces the
	/// previous one.
	/// </summary>
	public static Action<string, Vector3> OnCompleteBuy;

	private ShopItem shopItem;

	//-------------------------------------------------------------------------
	public void SetData( ShopItem _shopItem )
	{
		Debugger.Assert( _shopItem != null );

		this.shopItem = _shopItem;

		icon.spriteName = GetIconImageName( shopItem.id );
		icon.transform.localPosition = GetIconLocalPosition( shopItem.id );

		// Only the first word is used for coin items, so a name like "100 Coins" shows "100".
		string[] names = shopItem.name.Split(' ');

		if( shopItem.id == "adsfree" )
		{
			itemName.transform.localPosition = new Vector3( -1.85f, -0.121f, -0.1f );
			itemName.text = shopItem.name;
		}
		else
		{
			itemName.transform.localPosition = new Vector3( -1.13f, -0.121f, -0.1f );
			itemName.text = names[0];
		}

		// The price is inserted as it stands, after "US$ " and with a trailing space.
		priceText.text = string.Format( "US$ {0} ", shopItem.price );

		if( shopItem.id == "coin560" )
		{
			badge.gameObject.SetActive( true );
			badge.spriteName = "badge_hot";
		}
		else if( shopItem.id == "coin2895" )
		{
			badge.gameObject.SetActive( true );
			badge.spriteName = "badge_best";
		}
		else
		{
			badge.gameObject.SetActive( false );
		}
	}

	//-------------------------------------------------------------------------
	private string GetIconImageName( string id )
	{
		string iconName = string.Empty;

		switch( id )
		{
			case "coin100":		iconName = "img_coin01"; break;
			case "coin200":		iconName = "img_coin02"; break;
			case "coin560":		iconName = "img_coin03"; break;
			case "coin1265":	iconName = "img_coin04"; break;
			case "coin2895":	iconName = "img_coin05"; break;
			case "adsfree":		iconName = "img_adsfree"; break;
		}

		return iconName;
	}

	//-------------------------------------------------------------------------
	private Vector3 GetIconLocalPosition( string id )
	{
		// An id that is not listed keeps x at -3.03, and GetIconImageName gives it an empty icon
		// name.
		Vector3 pos = new Vector3( -3.03f, -0.09f, -0.1f );

		switch( id )
		{
			case "coin100":		pos.x = -3.03f; break;
			case "coin200":		pos.x = -3.03f; break;
			case "coin560":		pos.x = -2.90f; break;
			case "coin1265":	pos.x = -2.83f; break;
			case "coin2895":	pos.x = -2.65f; break;
			case "adsfree":		pos.x = -3.03f; break;
		}

		return pos;
	}

	//-------------------------------------------------------------------------
	void OnClickStoreItem()
	{
		// The "Loading" lock stays until the purchase callback runs Scene.Unlock, whether or not
		// the purchase succeeds.
		Scene.Lock( "Loading" );
		PriveLio.Store.UncleBill.AskForBuy( shopItem.GetPriceID(), shopItem.consumable, ( success ) => 
		{
			if( success )
			{
				// Each reward is credited under the "iap" tag, and the wallet is saved after each
				// one.
				for( int i = 0; i < shopItem.rewards.Length; i++ )
				{
					Wallet.Gain( shopItem.rewards[i].itemId, shopItem.rewards[i].count, "iap" );
					Wallet.Save();
				}

				// Ads are stopped after any successful purchase, not only "adsfree".
				AdManager.Stop();

				if( OnCompleteBuy != null )
					OnCompleteBuy( shopItem.id, icon.transform.position );
			}

			Scene.Unlock();
		} );
	}
}
