// Stands in for the maker's billing plugin (PriveLio.Store.UncleBill, UncleBillContext, ShopItem):
// the products come from the plain data file products.json beside this file (embedded), and a
// purchase answers "not paid" unless a test asked for the next answer (AnswerNextPurchase). A paid
// non-consumable (adsfree) makes the player rich. Nothing is charged and nothing is kept.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace PriveLio
{
	public class ShopReward
	{
		public string itemId;
		public int count;
	}

	public class ShopItem
	{
		public string id, name, price;
		/// <summary>Price the store server sent; empty here, so callers fall back to price.</summary>
		public string serverPrice = "";
		public bool consumable;
		public ShopReward[] rewards = new ShopReward[0];

		/// <summary>The store's product id.</summary>
		public string GetPriceID() { return id; }
	}

	public class UncleBillContext
	{
		public ShopItem GetShopItemByID(string id)
		{
			return PriveLio.Store.UncleBill.Products.Find(p => p.id == id);
		}
	}
}

namespace PriveLio.Store
{
	public static class UncleBill
	{
		static List<ShopItem> products;
		static bool? nextAnswer;

		public static bool IsRich { get; private set; }
		/// <summary>Times the app's store page was opened (to rate the game).</summary>
		public static int StorePageOpened { get; private set; }

		public static List<ShopItem> Products
		{
			get { return products ?? (products = Load()); }
		}

		public static void OpenStore(object target, bool review)
		{
			StorePageOpened++;
			Debug.Log("[billing] open the game's store page" + (review ? " to rate it" : ""));
		}

		public static void AskForBuy(string priceId, bool consumable, Action<bool> done)
		{
			bool paid = nextAnswer ?? false;
			nextAnswer = null;
			Debug.Log("[billing] buy " + priceId + (paid ? ": paid" : ": not paid"));
			if (paid && !consumable) IsRich = true;
			if (done != null) done(paid);
		}

		/// <summary>Test hook: the answer of the next AskForBuy.</summary>
		public static void AnswerNextPurchase(bool paid) { nextAnswer = paid; }

		internal static void Reset() { nextAnswer = null; IsRich = false; StorePageOpened = 0; }

		static List<ShopItem> Load()
		{
			using (Stream s = typeof(UncleBill).Assembly.GetManifestResourceStream("products.json"))
			using (StreamReader r = new StreamReader(s))
				return JsonConvert.DeserializeObject<List<ShopItem>>(r.ReadToEnd());
		}
	}
}
