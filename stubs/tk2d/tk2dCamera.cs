// Stands in for 2D Toolkit's tk2dCamera: ScreenExtents, the world rect that the orthographic camera
// shows (height 2 x orthographicSize, width from the screen's aspect), centred on the camera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public Rect ScreenExtents
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			if (cam == null) cam = Camera.main;
			float h = 2f * cam.orthographicSize;
			float w = h * Screen.width / Screen.height;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}
