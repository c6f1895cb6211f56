using System.Collections;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// A screen transition: Out covers the screen, In uncovers it, each over time seconds.
/// </summary>
public abstract class Transition
{
	public abstract IEnumerator CoTransitionOut(float time);
	public abstract IEnumerator CoTransitionIn(float time);
}

/// <summary>
/// Fades a black sprite in front of the camera in and out.
/// </summary>
public class CustomTransition : Transition
{
	tk2dSprite cover;

	public override IEnumerator CoTransitionOut(float time)
	{
		tk2dSprite sprite = Cover();
		sprite.gameObject.SetActive(true);
		sprite.color = new Color(0, 0, 0, 0);
		HOTween.To(sprite, time, "color", new Color(0, 0, 0, 1));
		yield return new WaitForSeconds(time);
	}

	public override IEnumerator CoTransitionIn(float time)
	{
		tk2dSprite sprite = Cover();
		HOTween.To(sprite, time, "color", new Color(0, 0, 0, 0));
		yield return new WaitForSeconds(time);
		sprite.gameObject.SetActive(false);
	}

	tk2dSprite Cover()
	{
		if(cover == null)
		{
			GameObject go = new GameObject();
			go.name = "TransitionCover";
			go.transform.parent = FrameworkRunner.Instance.transform;
			go.transform.localPosition = new Vector3(0, 0, -9);
			cover = go.AddComponent<tk2dSprite>();
		}
		return cover;
	}
}
