/*
 * Four call modes, from Stop at 0 to StopThenCall at 3.
 */
namespace Fungus
{
	public enum CallMode
	{
		Stop,
		Continue,
		WaitUntilFinished,
		StopThenCall
	}
}
