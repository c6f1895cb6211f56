/*
 * Each time the object is enabled, it moves vertically to the banner line given by
 * BlockBannerAnchor, keeping its x and z.
 */
using UnityEngine;

public class BlockArtBannerAnchor : MonoBehaviour {
	
	void OnEnable() {
		float bannerPositionY = BlockBannerAnchor.GetBannerPositionY();
		transform.localPosition = new Vector3(transform.localPosition.x, bannerPositionY, transform.localPosition.z);
	}
	
	void OnDisable() {
				
	}
}
