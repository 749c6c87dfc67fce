/*
 * Three position offsets; None is 0, followed by OffsetLeft and OffsetRight.
 */
namespace Fungus
{
	public enum PositionOffset
	{
		None,
		OffsetLeft,
		OffsetRight
	}
}
