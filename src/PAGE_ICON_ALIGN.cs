/// <summary>
/// Page icon placement, or DISABLE for none.
/// </summary>
public enum PAGE_ICON_ALIGN
{
	DISABLE = 0,
	TOP,
	BOTTOM,
}
