using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that belong to no scene object, run on the framework's object.
/// </summary>
public static class TaskManager
{
	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		return FrameworkRunner.Instance.StartCoroutine(routine);
	}
}
