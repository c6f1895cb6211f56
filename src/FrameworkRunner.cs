using UnityEngine;

/// <summary>
/// The framework's own object ("Framework", kept across Unity scene loads): each frame it raises the
/// mouse events and the back key, and it runs TaskManager's coroutines and holds the pool.
/// </summary>
public class FrameworkRunner : MonoBehaviour
{
	static FrameworkRunner instance;

	public static FrameworkRunner Instance
	{
		get
		{
			Ensure();
			return instance;
		}
	}

	/// <summary>
	/// False in a fresh world, before Platform.Init has made the object.
	/// </summary>
	public static bool Exists
	{
		get { return instance != null; }
	}

	public static void Ensure()
	{
		if(instance != null)
		{
			return;
		}
		GameObject go = new GameObject();
		go.name = "Framework";
		DontDestroyOnLoad(go);
		instance = go.AddComponent<FrameworkRunner>();
	}

	void Update()
	{
		InputManager.Update();
		Scene.Update();
	}
}
