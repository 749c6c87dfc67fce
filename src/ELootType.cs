/// <summary>
/// Seven loot types, from Ammo at 0 to HardCurrency at 6.
/// </summary>
public enum ELootType
{
	Ammo,
	Health,
	Ingredient,
	Recipe,
	Allegiance,
	SoftCurrency,
	HardCurrency
}
