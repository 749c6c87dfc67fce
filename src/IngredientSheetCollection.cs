/*
 * Keeps a list of ingredient sheets and finds one by id, by ingredient type or by asset name. Each
 * lookup scans the list in order and returns the first match, or null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "[Collection] IngredientSheets", menuName = "Blitz/Collection/Ingredient Sheet Collection", order = 1 )]
public class IngredientSheetCollection : ScriptableObject
{
	[SerializeField] [ReadOnly] private List<IngredientSheet> _ingredients = new();

	public List<IngredientSheet> Ingredients => _ingredients;

	private static string pathToSaveData = "Assets/[RelicHuntersBlitz]/Data/DataIngredientSheets/";

	/// <summary>
	/// Duplicate ids are not detected, so a later sheet sharing an id with an earlier one is never
	/// returned here.
	/// </summary>
	public IngredientSheet GetItem( int id )
	{
		for ( var i = 0; i < _ingredients.Count; i++ )
		{
			if ( id == _ingredients[i].Id )
			{
				return _ingredients[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Many sheets can share a type, and only the first one in list order is returned.
	/// </summary>
	public IngredientSheet GetItem( EIngredientType ingredientType )
	{
		for ( var i = 0; i < _ingredients.Count; i++ )
		{
			if ( ingredientType == _ingredients[i].IngredientType )
			{
				return _ingredients[i];
			}
		}

		return null;
	}

	/// <summary>
	/// This lookup compares the asset name rather than Id, and it is the only one that logs an
	/// error before returning null.
	/// </summary>
	public IngredientSheet GetItem( string itemName )
	{
		for ( var i = 0; i < _ingredients.Count; i++ )
		{
			if ( itemName == _ingredients[i].name )
			{
				return _ingredients[i];
			}
		}

		Debug.LogError( $"{itemName} does not exist!" );
		return null;
	}
}
