/// <summary>
/// Two drop categories, with ingredient at 0 and weapon at 1.
/// </summary>
public enum EDropCategory
{
	ingredient,
	weapon
}
