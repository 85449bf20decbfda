/*
 * Four corner positions, combining top or bottom with left or right.
 */
namespace mset
{
	public enum Corner
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
