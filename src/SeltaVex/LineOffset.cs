/*
 * Line placement relative to its path: centered, inner or outer.
 */
namespace SeltaVex
{
	public enum LineOffset
	{
		Centered = 0,
		Inner,
		Outer,
	}
}
