/*
 * Computes world-space y positions for UI at the bottom of the main camera's view, placed above
 * the ad banner. The first call to GetBannerPositionY caches the visible world size and the banner
 * height in world units, and later calls reuse those values. The purchase flag UncleBill.IsRich is
 * read on every call, so the banner offset drops out as soon as it turns true. It also spaces
 * widgets evenly between two masks and positions a bottom bar and its mask.
 */
using UnityEngine;

public static class BlockBannerAnchor
{
	private static bool isSet = false;
	private static Vector2 totalpoint = Vector2.zero;
	private static float bannerHeightToWorldPointY = 0;
	private const float ANDROID_NAVIGATIONBAR_HEIGHT = 0;
	
	public static float GetBannerPositionY()
	{
		if (!isSet)
		{
			totalpoint = GetScreenSize();
			int bannerHeight = AdManager.GetBannerHeightInPixel();
			// Takes the world y of the pixel row at the banner's height and adds half the visible
			// world height. With a camera centred at y 0, this is the banner height in world units
			// measured from the bottom edge.
			bannerHeightToWorldPointY = Camera.main.ScreenToWorldPoint(new Vector3(0, bannerHeight, 0)).y + totalpoint.y/2;
			isSet = true;
		}
		
		if (PriveLio.Store.UncleBill.IsRich)
		{
			// The bottom edge of the view. For example, a world height of 10 gives -5, and with a
			// banner of 1 world unit the other branch gives -4.
			return -Mathf.Abs(totalpoint.y)/2;
		}
		else
		{
			return -Mathf.Abs(totalpoint.y)/2 + bannerHeightToWorldPointY;
		}
	}

    private static Vector2 GetScreenSize()
    {
        Vector3 v0 = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane));
        Vector3 v1 = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));

        return new Vector2(v1.x - v0.x, v1.y - v0.y);
    }

    /// <summary>
    /// UpperUI에 해당 함수를 호출하여 y좌표를 가져온다.
    /// </summary>
	public static float GetTopPositionY()
	{
		return Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane)).y;
	}
	
	/// <summary>
	/// Splits the span between the top mask (taken into the current scene's local space, less 2)
	/// and the bottom mask into count + 1 equal gaps. For example, a height of 9.5 with an interval
	/// of 2 gives count 4 and a gap of 1.9, so the result is always below the original interval.
	/// </summary>
	public static float GetWidgetInterval(GameObject topMask, GameObject bottomMask, float originalwidgetInterval)
	{
		Vector3 topPos = Scene.CurrentScene().transform.InverseTransformPoint(topMask.transform.position);
		float height = Mathf.Abs(topPos.y - 2) + Mathf.Abs(bottomMask.transform.localPosition.y);
		int count = (int)(height / originalwidgetInterval);
			
		return height / (count + 1);
	}
	
	
	public static void SetBottomPosition(GameObject bottomMask, GameObject bottom)
	{
		float bannerPositionY = GetBannerPositionY();
		
		Vector3 position = bottomMask.transform.localPosition;
		// The mask sits 2 units above the banner line, while the bottom object sits exactly on it.
		position.y = bannerPositionY + 2;
		bottomMask.transform.localPosition = position;
		
		bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, bannerPositionY, bottom.transform.localPosition.z);
	}
}
