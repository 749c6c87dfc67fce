/*
 * Two audio modes, with Beeps at 0 and SoundEffect at 1.
 */
namespace Fungus
{
	public enum AudioMode
	{
		Beeps,
		SoundEffect
	}
}
