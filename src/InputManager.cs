using System;
using UnityEngine;

/// <summary>
/// Mouse (or single touch) events in screen coordinates, raised once a frame by the framework:
/// down on the press, drag every frame it is held, up on the release.
/// </summary>
public static class InputManager
{
	public static Action<Vector3> onMouseDown;
	public static Action<Vector3> onMouseDrag;
	public static Action<Vector3> onMouseUp;

	static bool pressed;

	public static void Reset()
	{
		onMouseDown = null;
		onMouseDrag = null;
		onMouseUp = null;
		pressed = false;
	}

	internal static void Update()
	{
		Vector3 position = Input.mousePosition;
		if(Input.GetMouseButtonDown(0))
		{
			pressed = true;
			if(onMouseDown != null)
			{
				onMouseDown(position);
			}
		}
		else if(pressed && Input.GetMouseButton(0))
		{
			if(onMouseDrag != null)
			{
				onMouseDrag(position);
			}
		}

		if(pressed && Input.GetMouseButtonUp(0))
		{
			pressed = false;
			if(onMouseUp != null)
			{
				onMouseUp(position);
			}
		}
	}
}
