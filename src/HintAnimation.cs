/*
 * Pulses the alpha of every box sprite under the sibling BoxRootWidgetHandler between 0 and 0.5,
 * once per second, as half of |sin(πt)|.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintAnimation : MonoBehaviour
{
	void Update()
	{
		float a = Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI));
		a /= 2;
		List<BoxWidgetHandler> boxes = this.GetComponent<BoxRootWidgetHandler>().boxWidgets;
		foreach (BoxWidgetHandler box in boxes)
		{
			Color color = box.GetComponent<tk2dSprite>().color;
			color.a = a;
			box.GetComponent<tk2dSprite>().color = color;
		}
	}
}
