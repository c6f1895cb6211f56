/*
 * Lock cell view; SetData shows the lock sprite.
 */
using UnityEngine;

public class HinderWidgetHandler : MonoBehaviour 
{
	public tk2dSprite sprite;

	public void SetData()
	{
		sprite.spriteName = "square_block_lock";
	}
}
