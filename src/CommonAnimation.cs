/*
 * Starts an endless HOTween loop that fades a sprite's alpha to 0.3 and back. The loop is tagged
 * with the sprite's instance id, so StopFadeInOutAnimation can kill it by that same id.
 */
using UnityEngine;
using Holoville.HOTween;

public static class CommonAnimation
{
	public static void StartFadeInOutAnimation(tk2dSprite obj, float gapTime = 1.0f)
	{
		// Resets the sprite to opaque white, which overrides any earlier tint.
		obj.color = new Color(1, 1, 1, 1);
		Sequence sequence = new Sequence(new SequenceParms().Loops(-1).Id(obj.GetInstanceID().ToString()));
		sequence.Insert(0, HOTween.To(obj, gapTime, "color", new Color(1, 1, 1, 0.3f)));
		// Inserted at gapTime, so the two tweens play back to back. With the default of 1 second,
		// one cycle takes 2 seconds.
		sequence.Insert(gapTime, HOTween.To(obj, gapTime, "color", new Color(1, 1, 1, 1)));
		sequence.Play();
	}
	
	public static void StopFadeInOutAnimation(tk2dSprite obj)
	{
		HOTween.Kill(obj.GetInstanceID().ToString());
	}
}
