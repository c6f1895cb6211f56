/*
 * Covers a scene change with a transition: it plays the transition out, runs the callback while
 * the view is covered, then plays the transition in. The scene stays locked for the whole
 * sequence. A single CustomTransition is created on first use and reused after that.
 */
using UnityEngine;
using System.Collections;

public static class BlockPopupTransition
{
	private static Transition popupTransition;
	
	public static void PopupAnimation(System.Action callback)
	{
		if(popupTransition == null)
		{
			popupTransition = new CustomTransition();
		}
		
		TaskManager.StartCoroutine(CoPopupAnimation(callback));
	}
	
	private static IEnumerator CoPopupAnimation(System.Action callback)
	{
		// The lock is taken before the transition begins and is released only after the transition
		// in has finished.
		Scene.Lock();
		TaskManager.StartCoroutine(popupTransition.CoTransitionOut(0.5f));
		// Waits a fixed 0.5 seconds, matching the transition's duration, instead of waiting on the
		// coroutine itself.
		yield return new WaitForSeconds(0.5f);
		
		if(callback != null)
		{
			callback();
		}
		
		TaskManager.StartCoroutine(popupTransition.CoTransitionIn(0.5f));
		yield return new WaitForSeconds(0.5f);
		
		Scene.Unlock();
	}
}
