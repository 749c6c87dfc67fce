/*
 * Three facing directions; None is 0, so it is the default.
 */
namespace Fungus
{
	public enum FacingDirection
	{
		None,
		Left,
		Right
	}
}
