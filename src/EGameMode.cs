/// <summary>
/// Three game modes, story, patrols and boss, numbered 0 to 2.
/// </summary>
public enum EGameMode
{
	story,
	patrols,
	boss
}
