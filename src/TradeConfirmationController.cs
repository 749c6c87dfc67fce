/*
 * Holds the Inspector-assigned widgets of a trade confirmation panel. These are the amount text
 * and image for the offered ingredient, the same pair for the required ingredient, a soft currency
 * cost label, and confirm and cancel buttons. Each is exposed through a read-write property. The
 * class sets no values and attaches no button listeners itself, so the code that fills the panel
 * does both.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TradeConfirmationController : MonoBehaviour
{
  [SerializeField] private TextMeshProUGUI _offeredIngredientAmmountText;
  [SerializeField] private Image _offeredIngredientImage;
  [SerializeField] private TextMeshProUGUI _requiredIngredientAmmountText;
  [SerializeField] private Image _requiredIngredientImage;
  [SerializeField] private TextMeshProUGUI _softCurrencyCost;
  [SerializeField] private Button _confirmButton;
  [SerializeField] private Button _cancelButton;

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

  public TextMeshProUGUI SoftCurrencyCost
  {
    get => _softCurrencyCost;
    set => _softCurrencyCost = value;
  }

  public Button ConfirmButton
  {
    get => _confirmButton;
    set => _confirmButton = value;
  }
  
  public Button CancelButton
  {
    get => _cancelButton;
    set => _cancelButton = value;
  }
}
