/// <summary>
/// Three drop sources, Level, Enemy and Chest, numbered 0 to 2.
/// </summary>
public enum EDropType
{
	Level,
	Enemy,
	Chest
}
