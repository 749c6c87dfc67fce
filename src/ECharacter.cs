/// <summary>
/// Four named characters with values 0 to 3, then Enemy at 4.
/// </summary>
public enum ECharacter
{
	Jimmy,
	Pinkyy,
	Raff,
	Ace,
	Enemy
}
