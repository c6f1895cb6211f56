using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item pool: GetItem reuses an abandoned item of the prefab's name or builds a new one;
/// Abandon deactivates an item and keeps it, under the framework's object, for the next GetItem.
/// </summary>
public static class BMPool
{
	static readonly Dictionary<string, List<GameObject>> abandoned = new Dictionary<string, List<GameObject>>();
	static GameObject store;

	public static void Reset()
	{
		abandoned.Clear();
		store = null;
	}

	public static T GetItem<T>(string prefabName, Transform parent) where T : Component
	{
		GameObject go = null;
		List<GameObject> list;
		if(abandoned.TryGetValue(prefabName, out list))
		{
			while(go == null && list.Count > 0)
			{
				go = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
			}
		}
		if(go == null)
		{
			go = Resources.Load<GameObject>(prefabName);
			go.name = prefabName;
		}

		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	public static void Abandon(GameObject go)
	{
		if(go == null)
		{
			return;
		}
		if(store == null)
		{
			store = new GameObject();
			store.name = "Pool";
			store.transform.parent = FrameworkRunner.Instance.transform;
		}

		go.SetActive(false);
		go.transform.parent = store.transform;

		List<GameObject> list;
		if(!abandoned.TryGetValue(go.name, out list))
		{
			list = new List<GameObject>();
			abandoned[go.name] = list;
		}
		if(!list.Contains(go))
		{
			list.Add(go);
		}
	}
}
