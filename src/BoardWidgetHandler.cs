using UnityEngine;
using SeltaVex;

/// <summary>
/// One board cell. In play the cell is the empty slot a piece fills; in the editor it is a drawn
/// cell in the chosen colour.
/// </summary>
public class BoardWidgetHandler : MonoBehaviour, IWidget
{
	public tk2dSprite sprite;
	public GameObject blockShine;

	/// <summary>
	/// color is a colour index (0 to 23) as BoxWidgetHandler.SquareBlockName lists them; -1 and
	/// 255 mean no colour. Only an edit cell shows its colour. The sprite's alpha is left alone,
	/// because the editor dims its default board before calling this.
	/// </summary>
	public void SetData(bool edit, int color = -1, bool mirror = false)
	{
		if (edit && color >= 0 && color < BoxWidgetHandler.SquareBlockName.Length)
		{
			sprite.spriteName = BoxWidgetHandler.SquareBlockName[color];
		}
		else
		{
			sprite.spriteName = "square_block_blank";
		}

		// Mirror cells carry the shine; the puzzle sets the same right after.
		blockShine.SetActive(mirror);

		DoDataExchange();
	}

	public void DoDataExchange()
	{
	}

	/// <summary>
	/// One shine pass over the cell: fades in, then out.
	/// </summary>
	public void ShowBlockShine()
	{
		blockShine.SetActive(true);
		blockShine.FadeIn(0.5f, 1f, () => blockShine.FadeOut(0.5f));
	}
}
