/*
 * Returns a shop item's server price, falling back to its local price when the server price is an
 * empty string.
 */
using UnityEngine;
using static PriveLio.Context;


public static class ServerPrice
{
	public static string GetItemPrice(string itemName)
	{
		string itemPrice = UncleBill.GetShopItemByID(itemName).serverPrice;
		
		if (itemPrice.Equals(string.Empty))
		{
			itemPrice = UncleBill.GetShopItemByID(itemName).price;
		}
		
		return itemPrice;
	}
}
