/*
 * A pooled coin effect. Init hides the coin and resets its scale. MoveAndFadeOut fades the coin
 * in, flies it to the target with an ease-in while its scale eases back to one, fades it out and
 * hands the object back to BMPool.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using SeltaVex;

public class MoveCoin : BMRecycler
{
	public tk2dSprite coin;
	
	public void Init()
	{
		coin.color = new Color(1,1,1,0);
		transform.localScale = Vector3.one;
	}
	
	public IEnumerator MoveAndFadeOut(Vector3 startPos, Vector3 endPos, bool isText, float scale)
	{
		
		transform.localScale = Vector3.one * scale;
		
		// Fixed depths: the coin starts at z -27 and ends at z -30.
		startPos.z = -27;
		transform.position = startPos;
		coin.gameObject.FadeIn(0.2f);
		yield return new WaitForSeconds(0.2f);
		
		Vector3 pos = endPos;
		pos.z = -30;
		HOTween.To(transform, 1, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInQuad));
		HOTween.To(transform, 1, "localScale", Vector3.one);
		
		// Waits 0.9 seconds instead of the 1-second tween, so the 0.2-second fade-out overlaps the
		// last 0.1 seconds of the move. The whole effect takes 0.2 + 0.9 + 0.2 = 1.3 seconds.
		yield return new WaitForSeconds(0.9f);
		
		coin.gameObject.FadeOut(0.2f);
		yield return new WaitForSeconds(0.2f);
		// This must come last, because after Abandon the object belongs to the pool again.
		BMPool.Abandon(gameObject);
	}
}
