/// <summary>
/// Stretch axis: vertical, horizontal or both.
/// </summary>
public enum STRETCH_SIDE
{
	VIRTICAL = 0,
	HORIZONTAL,
	BOTH,
}
