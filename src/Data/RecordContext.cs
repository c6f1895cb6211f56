using JsonFx.Json;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// Data with the player's record beside it. SaveContext keeps the record in PlayerPrefs (as JSON,
	/// under "Data.[postfix.]" + the object's identity); the loader reads it back. The record is never
	/// written into the data files.
	/// </summary>
	public abstract class RecordContext<T> where T : class, new()
	{
		[JsonIgnore]
		public T record = new T();

		string postfix;

		protected abstract string ContextId();

		public void SaveContext()
		{
			PlayerPrefs.SetString(ContextKey(), JsonWriter.Serialize(record));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Takes the saved record of the data set postfix, if there is one.
		/// </summary>
		internal bool LoadContext(string dataSet)
		{
			postfix = dataSet;
			string key = ContextKey();
			if(!PlayerPrefs.HasKey(key))
			{
				return false;
			}
			record = JsonReader.Deserialize<T>(PlayerPrefs.GetString(key));
			return true;
		}

		string ContextKey()
		{
			string set = postfix;
			if(set == null)
			{
				set = DataContainer<Root>.GetPostfix();
			}
			return "Data." + (set.Length > 0 ? set + "." : string.Empty) + ContextId();
		}
	}
}
