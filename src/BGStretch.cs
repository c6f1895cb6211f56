using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class BGStretch : MonoBehaviour {
	public tk2dCamera cam;
	
	void Start () {
		StretchScale();
	}
	
	/// <summary>
	/// Scales the quad so the texture covers the whole camera area without distortion; the longer
	/// side is cropped.
	/// </summary>
	void StretchScale() {
		Texture txr = GetComponent<Renderer>().sharedMaterial.mainTexture;
		Rect scale = cam.ScreenExtents;
		float ratio = (float)txr.width / (float)txr.height;
		float cameraRatio = scale.width / scale.height;
		// A texture wider than the screen is fitted to the height and overflows sideways;
		// otherwise it is fitted to the width.
		if (ratio > cameraRatio) {
			transform.localScale = new Vector3(scale.height * ratio, scale.height, 1f);
		} else {
			transform.localScale = new Vector3(scale.width, scale.width / ratio, 1f);
		}
	}
		
}
