/*
 * Shrinks a text mesh evenly once its text is longer than count characters, so 20 characters with
 * count 10 scale to 0.5. Shorter text resets the scale to 1.
 */
using UnityEngine;

public static class TextScaleExt
{
	public static void SetTextScale(this tk2dTextMesh textMesh, int count)
	{
		if (textMesh.text.Length > count)
		{
			textMesh.transform.localScale = Vector3.one * ((float)count / textMesh.text.Length);
		}
		else
		{
			textMesh.transform.localScale = Vector3.one;
		}
	}
}
