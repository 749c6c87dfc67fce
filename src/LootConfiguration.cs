/*
 * Maps a rarity to a loot bag sprite and a weapon to a recipe book sprite, using the enum value as
 * the array index.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "LootConfiguration", menuName = "Blitz/Configuration/Loot", order = 1 )]
public class LootConfiguration : ScriptableObject
{
	[Header( "Loot Bag Icons" )]
	[SerializeField] private Sprite[] _ingredientRarityIcon;
	[Header( "Recipe Book Icons" )]
	[SerializeField] private Sprite[] _recipeRarityIcon;

	public Sprite GetSprite( ERarity lootRarity )
	{
		return _ingredientRarityIcon[(int)lootRarity];
	}

	/// <summary>
	/// Indexed by the weapon's WeaponType value, so the array needs an entry for every value that
	/// occurs.
	/// </summary>
	public Sprite GetSprite( WeaponSheet weapon )
	{
		return _recipeRarityIcon[(int)weapon.WeaponType];
	}
}
