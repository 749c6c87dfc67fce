/// <summary>
/// Two character types, with player at 0 and enemy at 1.
/// </summary>
public enum ECharacterType
{
	player,
	enemy
}
