/*
 * Holds recipe assets in a list that is read-only in the inspector, exposed as Recipes with no
 * lookup helpers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "[Collection] WeaponRecipes", menuName = "Blitz/Collection/Weapon Recipe Collection", order = 1 )]
public class WeaponRecipeCollection : ScriptableObject
{
	[SerializeField] [ReadOnly] private List<WeaponRecipe> _recipe = new();
	public List<WeaponRecipe> Recipes => _recipe;
}
