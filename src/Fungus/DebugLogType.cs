/*
 * Three log levels, Info, Warning and Error, numbered 0 to 2.
 */
namespace Fungus
{
	public enum DebugLogType
	{
		Info,
		Warning,
		Error
	}
}
