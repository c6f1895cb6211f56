using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace SeltaVex
{
	/// <summary>
	/// Small animations of a GameObject over HOTween: fades of its sprites and texts (children
	/// included), and pops, shakes, bounces and turns of its transform. The callback runs once the
	/// animation is over.
	/// </summary>
	public static class GameObjectAnimationExt
	{
		public static void FadeIn(this GameObject go, float time)
		{
			FadeIn(go, time, 1.0f, null);
		}

		/// <summary>
		/// From transparent to alpha.
		/// </summary>
		public static void FadeIn(this GameObject go, float time, float alpha, Action callback)
		{
			Fade(go, time, 0f, alpha, callback);
		}

		public static void FadeOut(this GameObject go, float time)
		{
			Fade(go, time, -1f, 0f, null);
		}

		/// <summary>
		/// Grows from nothing to its scale, overshooting a little.
		/// </summary>
		public static void Popup(this GameObject go, float time)
		{
			Vector3 scale = go.transform.localScale;
			if(scale.x == 0f && scale.y == 0f)
			{
				scale = Vector3.one;
			}
			go.transform.localScale = Vector3.zero;
			HOTween.To(go.transform, time, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBack));
		}

		/// <summary>
		/// Swings about z by angle, dying out, and comes back to its angle.
		/// </summary>
		public static void ShakeRot(this GameObject go, float time, float angle)
		{
			ZAngle z = new ZAngle(go.transform);
			float[] swings = { angle, -angle, angle * 0.5f, -angle * 0.5f, 0f };
			Sequence seq = new Sequence(new SequenceParms());
			foreach(float swing in swings)
			{
				seq.Append(HOTween.To(z, time / swings.Length, new TweenParms().Prop("z", z.z + swing).Ease(EaseType.Linear)));
			}
			seq.Play();
		}

		/// <summary>
		/// The local z angle of a transform, kept unwrapped so that a swing through 0 tweens the short way.
		/// </summary>
		class ZAngle
		{
			readonly Transform target;
			float angle;

			public ZAngle(Transform target)
			{
				this.target = target;
				angle = target.localEulerAngles.z;
			}

			public float z
			{
				get { return angle; }
				set
				{
					angle = value;
					Vector3 euler = target.localEulerAngles;
					euler.z = value;
					target.localEulerAngles = euler;
				}
			}
		}

		public static void Bounce(this GameObject go)
		{
			Bounce(go, 1.0f, 1, 1.2f, null);
		}

		/// <summary>
		/// Grows to scale times its size and back, count times within time.
		/// </summary>
		public static void Bounce(this GameObject go, float time, int count, float scale, Action callback)
		{
			Vector3 size = go.transform.localScale;
			float half = time / (2 * Math.Max(count, 1));
			Sequence seq = new Sequence(new SequenceParms().OnComplete(() => { if(callback != null) callback(); }));
			for(int i = 0; i < count; ++i)
			{
				seq.Append(HOTween.To(go.transform, half, new TweenParms().Prop("localScale", size * scale).Ease(EaseType.Linear)));
				seq.Append(HOTween.To(go.transform, half, new TweenParms().Prop("localScale", size).Ease(EaseType.Linear)));
			}
			seq.Play();
		}

		/// <summary>
		/// Turns by angle degrees about z over time.
		/// </summary>
		public static void Rotate(this GameObject go, float angle, float time)
		{
			Vector3 end = go.transform.eulerAngles + new Vector3(0, 0, angle);
			HOTween.To(go.transform, time, new TweenParms().Prop("eulerAngles", end).Ease(EaseType.Linear));
		}

		/// <summary>
		/// Tweens the alpha of every sprite and text under go to "to"; from below 0 keeps the alphas
		/// they have.
		/// </summary>
		static void Fade(GameObject go, float time, float from, float to, Action callback)
		{
			List<object> targets = new List<object>();
			targets.AddRange(go.GetComponentsInChildren<tk2dBaseSprite>());
			targets.AddRange(go.GetComponentsInChildren<tk2dTextMesh>());
			if(targets.Count == 0)
			{
				if(callback != null)
				{
					callback();
				}
				return;
			}

			Sequence seq = new Sequence(new SequenceParms().OnComplete(() => { if(callback != null) callback(); }));
			foreach(object target in targets)
			{
				tk2dBaseSprite sprite = target as tk2dBaseSprite;
				tk2dTextMesh text = target as tk2dTextMesh;
				Color color = sprite != null ? sprite.color : text.color;
				if(from >= 0f)
				{
					color.a = from;
					if(sprite != null)
					{
						sprite.color = color;
					}
					else
					{
						text.color = color;
					}
				}
				color.a = to;
				seq.Insert(0f, HOTween.To(target, time, "color", color));
			}
			seq.Play();
		}
	}
}
