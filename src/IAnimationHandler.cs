/*
 * Coroutine contract for show and hide animations.
 */
using System.Collections;

public interface IAnimationHandler
{
	IEnumerator CoShowAnimation();

	IEnumerator CoHideAnimation();
}
