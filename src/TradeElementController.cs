/*
 * Holds the widgets of one trade entry: amount text and image for the offered ingredient, the same
 * pair for the required ingredient, and a selection button. All are Inspector-assigned and exposed
 * through read-write properties. The class sets no text, sprites or listeners itself, so the code
 * that builds the entry fills them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TradeElementController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _offeredIngredientAmmountText;
    [SerializeField] private Image _offeredIngredientImage;
    [SerializeField] private TextMeshProUGUI _requiredIngredientAmmountText;
    [SerializeField] private Image _requiredIngredientImage;
    [SerializeField] private Button _selectionButton;

    public TextMeshProUGUI OfferedIngredientAmmountText
    {
	    get => _offeredIngredientAmmountText;
	    set => _offeredIngredientAmmountText = value;
    }

    public Image OfferedIngredientImage
    {
	    get => _offeredIngredientImage;
	    set => _offeredIngredientImage = value;
    }

    public TextMeshProUGUI RequiredIngredientAmmountText
    {
	    get => _requiredIngredientAmmountText;
	    set => _requiredIngredientAmmountText = value;
    }

    public Image RequiredIngredientImage
    {
	    get => _requiredIngredientImage;
	    set => _requiredIngredientImage = value;
    }

    public Button SelectionButton
    {
	    get => _selectionButton;
	    set => _selectionButton = value;
    }
}
