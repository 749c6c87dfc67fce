/*
 * Holds the icon, description text and continue button of a purchase status view, and exposes each
 * through a read-write property so other code can fill them in and wire up the button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseStatusController : MonoBehaviour
{
    [SerializeField]
    private Image _itemIcon;
    
    [SerializeField]
    private TextMeshProUGUI _descriptionText;

    [SerializeField]
    private Button _continueButton;

    public Image ItemIcon
    {
        get => _itemIcon;
        set => _itemIcon = value;
    }

    public TextMeshProUGUI DescriptionText
    {
        get => _descriptionText;
        set => _descriptionText = value;
    }

    public Button ContinueButton
    {
        get => _continueButton;
        set => _continueButton = value;
    }
}
