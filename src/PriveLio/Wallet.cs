using System;
using UnityEngine;

namespace PriveLio
{
	public class InventoryItem
	{
		public string id;
		public int count;
	}

	/// <summary>
	/// The player's items ("coin"), kept in PlayerPrefs ("Wallet.ID").
	/// </summary>
	public static class Wallet
	{
		/// <summary>
		/// The item after a change, and the change.
		/// </summary>
		public static event Action<InventoryItem, int> itemChangedCallback;

		public static void Reset()
		{
			itemChangedCallback = null;
		}

		public static int GetItemCount(string id)
		{
			return PlayerPrefs.GetInt("Wallet." + id, 0);
		}

		public static void Gain(string id, int count, string reason)
		{
			Change(id, count, reason);
		}

		/// <summary>
		/// False, and nothing taken, when there are fewer than count.
		/// </summary>
		public static bool Use(string id, int count, string reason)
		{
			if(GetItemCount(id) < count)
			{
				return false;
			}
			Change(id, -count, reason);
			return true;
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		static void Change(string id, int count, string reason)
		{
			InventoryItem item = new InventoryItem();
			item.id = id;
			item.count = GetItemCount(id) + count;
			PlayerPrefs.SetInt("Wallet." + id, item.count);
			PlayerPrefs.Save();
			Debug.Log(string.Format("[wallet] {0} {1:+0;-0} = {2} ({3})", id, count, item.count, reason));
			if(itemChangedCallback != null)
			{
				itemChangedCallback(item, count);
			}
		}
	}
}
