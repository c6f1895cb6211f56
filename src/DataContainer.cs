using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Data that knows how to finish loading (read its parts and the saved records).
/// </summary>
public interface IContainerData
{
	void OnLoaded();
}

/// <summary>
/// The game's data of type T, read on first use from the data set's file named after T (root.txt).
/// The data set (postfix) is "" by default, or the one the player chose (PlayerPrefs "DataSet").
/// </summary>
public static class DataContainer<T> where T : class
{
	static T data;
	static string postfix;

	public static T Data
	{
		get
		{
			if(data == null)
			{
				Load();
			}
			return data;
		}
	}

	public static string GetPostfix()
	{
		if(postfix == null)
		{
			postfix = PlayerPrefs.GetString("DataSet", string.Empty);
		}
		return postfix;
	}

	/// <summary>
	/// Chooses the data set; Reload reads it.
	/// </summary>
	public static void SetPostfix(string value)
	{
		postfix = value;
	}

	public static void Reload()
	{
		data = null;
		Load();
	}

	/// <summary>
	/// Forgets the loaded data and the data set, read again on next use.
	/// </summary>
	public static void Reset()
	{
		data = null;
		postfix = null;
	}

	static void Load()
	{
		T loaded = JsonReader.Deserialize<T>(JsonFileSystem.Read(typeof(T).Name.ToLower()));
		data = loaded;
		IContainerData container = loaded as IContainerData;
		if(container != null)
		{
			container.OnLoaded();
		}
	}
}
