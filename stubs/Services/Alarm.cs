// Stands in for the maker's local notifications (PriveLio.Alarm): nothing is shown; the schedule is
// kept in PlayerPrefs "Alarm.Schedule" (so it survives a quit) and Print() writes it to the log.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace PriveLio
{
	public static class Alarm
	{
		public class Entry
		{
			public string id, title, message;
			public DateTime when;
			public bool repeat;
		}

		const string Key = "Alarm.Schedule";

		/// <summary>The pending notifications, soonest first.</summary>
		public static IReadOnlyList<Entry> Schedule { get { return Load(); } }

		public static void Register(string id, string title, string message, DateTime when, bool repeat)
		{
			List<Entry> list = Load();
			list.RemoveAll(e => e.id == id);
			list.Add(new Entry { id = id, title = title, message = message, when = when, repeat = repeat });
			list.Sort((a, b) => a.when.CompareTo(b.when));
			Save(list);
		}

		/// <summary>Removes every notification whose id starts with idPrefix.</summary>
		public static void Unregister(string idPrefix)
		{
			List<Entry> list = Load();
			list.RemoveAll(e => e.id.StartsWith(idPrefix, StringComparison.Ordinal));
			Save(list);
		}

		public static void AllUnregister()
		{
			Save(new List<Entry>());
		}

		public static void Print()
		{
			List<Entry> list = Load();
			Debug.Log("[alarm] " + list.Count + " scheduled");
			foreach (Entry e in list)
				Debug.Log("[alarm] " + e.when.ToString("yyyy-MM-dd HH:mm") + " " + e.id + (e.repeat ? " (repeats)" : "") + " \"" + e.title + "\": " + e.message);
		}

		static List<Entry> Load()
		{
			string s = PlayerPrefs.GetString(Key, "");
			return string.IsNullOrEmpty(s) ? new List<Entry>() : JsonConvert.DeserializeObject<List<Entry>>(s);
		}

		static void Save(List<Entry> list)
		{
			PlayerPrefs.SetString(Key, JsonConvert.SerializeObject(list));
			PlayerPrefs.Save();
		}
	}
}
