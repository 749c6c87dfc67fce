/*
 * Describes one ingredient as an asset. It holds a numeric id, type, element, rarity and icon,
 * each readable and writable through a property, plus two text tags derived from the asset's name.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu( fileName = "NewIngredientSheet", menuName = "Blitz/Sheets/Ingredient Sheet", order = 1 )]
public class IngredientSheet : ScriptableObject
{
	[SerializeField] private int _id;
	public int Id
	{
		get { return _id; }
		set { _id = value; }
	}

	[SerializeField] private EIngredientType _ingredientType;
	public EIngredientType IngredientType
	{
		get { return _ingredientType; }
		set { _ingredientType = value; }
	}

	[SerializeField] private EElement _element;
	public EElement Element
	{
		get { return _element; }
		set { _element = value; }
	}

	[SerializeField] private ERarity _rarity;
	public ERarity Rarity
	{
		get { return _rarity; }
		set { _rarity = value; }
	}

	public string NameTag => name;
	/// <summary>
	/// For an asset named Ember this gives Ember_description, so renaming the asset changes both
	/// tags.
	/// </summary>
	public string DescriptionTag => name + "_description";

	[SerializeField] private Sprite _icon;
	public Sprite Icon
	{
		get { return _icon; }
		set { _icon = value; }
	}
}
