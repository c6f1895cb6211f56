/*
 * Scales this renderer's object so its texture fills the tk2d camera's screen extents while
 * keeping the texture's aspect ratio. Whichever side overflows is left to overflow.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class BGStretch : MonoBehaviour {
	public tk2dCamera cam;
	
	void Start () {
		StretchScale();
	}
	
	void StretchScale() {
		Texture txr = GetComponent<Renderer>().sharedMaterial.mainTexture;
		Rect extents = cam.ScreenExtents;
		float ratio = (float)txr.width / txr.height;
		float cameraRatio = extents.width / extents.height;
		// A 2:1 texture against a 16:9 (about 1.78) screen takes this branch: the height matches
		// and the width becomes twice the height, overflowing sideways.
		if (ratio > cameraRatio) {
			transform.localScale = new Vector3(extents.height * ratio, extents.height, 1f);
		} else {
			transform.localScale = new Vector3(extents.width, extents.width / ratio, 1f);
		}
	}
		
}
