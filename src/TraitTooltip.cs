/*
 * Shows a panel naming and describing a weapon trait, with a back button that hides the panel
 * again.
 */
using K10.Localization;
using UnityEngine;
using UnityEngine.UI;

public class TraitTooltip : MonoBehaviour
{
    [SerializeField] private Button _backButton;
    [SerializeField] private TextMeshLocalizer _traitName;
    [SerializeField] private TextMeshLocalizer _traitDescription;
    [SerializeField] private Image _icon;

    private void Start()
	{
        _backButton.onClick.AddListener(Hide);
    }

    public void Show(EWeaponTrait trait)
	{
        _traitName.TextCode = trait.ToString();
        // Localization keys are built from the enum name: a trait named X uses key X for the title
        // and StatXTutorial for the description.
        _traitDescription.TextCode = "Stat" + trait.ToString() + "Tutorial";
        gameObject.SetActive(true);
    }

    public void Hide()
	{
        gameObject.SetActive(false);
    }
}
