/// <summary>
/// Two recipe types, with Craft at 0 and Upgrade at 1.
/// </summary>
public enum ERecipeType
{
	Craft,
	Upgrade
}
