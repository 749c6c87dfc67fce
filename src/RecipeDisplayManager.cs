/*
 * Shows a weapon recipe's cost against what the player owns. Soft currency appears as owned/cost
 * text. Each ingredient slot shows an icon, an owned/required count and a background sprite picked
 * by whether enough is held. The parameterless UpdateRecipeDisplay redraws the last recipe passed
 * in, so the one-argument overload has to be called first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecipeDisplayManager: MonoBehaviour
{
	[Header("Asset References")]
	[SerializeField] private Sprite _ingredientAvailableSprite;
	[SerializeField] private Sprite _ingredientInsufficientSprite;
	[SerializeField] private Sprite _ingredientUnavailableSprite;

	[Header("Scene References")]
	[SerializeField] private TextMeshProUGUI _softCurrencyText;
	[SerializeField] private Image[] _ingredientIcon;
	[SerializeField] private TextMeshProUGUI[] _ingredientText;
	[SerializeField] private Image[] _ingredientIconBackground;
	[SerializeField] private Image[] _ingredientTextBackground;

	private WeaponRecipe _currentRecipe;
	public void UpdateRecipeDisplay(WeaponRecipe newRecipe)
	{
		_currentRecipe = newRecipe;
		UpdateRecipeDisplay();
	}

	public void UpdateRecipeDisplay()
	{
		 _softCurrencyText.text = GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.SoftCurrency).ToString()+"/"+_currentRecipe.SoftCurrencyCost.ToString();

		// The slot count comes from _ingredientIcon, and the other three arrays are indexed the
		// same way, so they need at least as many entries. Slots past the recipe's ingredient list
		// get their backgrounds hidden: 4 slots with 2 ingredients hides slots 2 and 3.
		for (int i = 0; i < _ingredientIcon.Length; i++)
		{
			if (i >= _currentRecipe.IngredientsCost.Count)
			{
				_ingredientIconBackground[i].gameObject.SetActive(false);
				_ingredientTextBackground[i].gameObject.SetActive(false);
			}
			else
			{
				int amount = GlobalStatsManager.GetIngredientAmount(_currentRecipe.IngredientsCost[i].Ingredient);

				// Equal counts count as available, so owning 3 against 3 required picks the
				// available sprite.
				if (amount >= _currentRecipe.IngredientsCost[i].Amount)
				{
					_ingredientIconBackground[i].sprite = _ingredientAvailableSprite;
					_ingredientTextBackground[i].sprite = _ingredientAvailableSprite;
				}
				else
				{
					_ingredientIconBackground[i].sprite = _ingredientInsufficientSprite;
					_ingredientTextBackground[i].sprite = _ingredientInsufficientSprite;
				}

				_ingredientIcon[i].sprite = _currentRecipe.IngredientsCost[i].Ingredient.Icon;
				_ingredientText[i].text = $"{amount}/{_currentRecipe.IngredientsCost[i].Amount}";

				_ingredientIconBackground[i].gameObject.SetActive(true);
				_ingredientTextBackground[i].gameObject.SetActive(true);
			}
		}
	}
}
