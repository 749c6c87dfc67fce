/*
 * Defines crafting costs. A recipe asset lists ingredient amounts plus soft and hard currency
 * costs, built from IngredientValue pairs of an ingredient sheet and a count. WeaponRecipeAmount
 * pairs a weapon sheet with a count in the same shape. RuntimeWeapon reads its rank-up and
 * trait-up recipes of this type from its weapon sheet.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct IngredientValue
{
	[SerializeField] private IngredientSheet _ingredient;
	[SerializeField] private int _amount;

	public IngredientValue( IngredientSheet ingredient, int amount )
	{
		_ingredient = ingredient;
		_amount = amount;
	}

	/// <summary>
	/// As a struct, an element read from a list is a copy, so setting Amount on it leaves the
	/// stored element unchanged.
	/// </summary>
	public IngredientSheet Ingredient { get => _ingredient; set => _ingredient = value; }
	public int Amount { get => _amount; set => _amount = value; }
}

/// <summary>
/// Without the Serializable attribute, Unity does not serialise this struct as a field of other
/// objects, even though its fields are marked SerializeField.
/// </summary>
public struct WeaponRecipeAmount
{
	[SerializeField] private WeaponSheet _weapon;
	[SerializeField] private int _amount;

	public WeaponRecipeAmount( WeaponSheet weapon, int amount )
	{
		_weapon = weapon;
		_amount = amount;
	}

	public WeaponSheet Weapon { get => _weapon; set => _weapon = value; }
	public int Amount { get => _amount; set => _amount = value; }
}

[CreateAssetMenu( fileName = "NewWeaponRecipe", menuName = "Blitz/Weapon Recipe", order = 1 )]
public class WeaponRecipe : ScriptableObject
{
	[SerializeField] private List<IngredientValue> _ingredientsCost = new();
	[SerializeField] private int _softCurrencyCost;
	[SerializeField] private int _hardCurrencyCost;

	public List<IngredientValue> IngredientsCost { get => _ingredientsCost; set => _ingredientsCost = value; }
	public int SoftCurrencyCost { get => _softCurrencyCost; set => _softCurrencyCost = value; }
	public int HardCurrencyCost { get => _hardCurrencyCost; set => _hardCurrencyCost = value; }
}
