// Stands in for 2D Toolkit's UI: tk2dUIItem (the button a click handler receives; its name says which
// button) and tk2dUIScrollableArea (a scroll view; the game sets its content length).
using UnityEngine;

public class tk2dUIItem : MonoBehaviour { }

public class tk2dUIScrollableArea : MonoBehaviour
{
	float _contentLength;

	/// <summary>Length of the scrolled content in world units.</summary>
	public float ContentLength { get { return _contentLength; } set { _contentLength = value; } }
}
