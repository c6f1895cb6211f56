using UnityEngine;

/// <summary>
/// Builds a widget from the prefab named after its script (not pooled).
/// </summary>
public static class Widget
{
	public static T Create<T>() where T : Component
	{
		return Resources.Load<GameObject>(typeof(T).Name).GetComponent<T>();
	}
}
