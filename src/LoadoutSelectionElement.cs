using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon button of the pregame screen: a loadout slot (index = slot, which is also the weapon
/// type; may be empty) or an entry of the weapon picker, marked while the weapon is newly crafted.
/// </summary>
public class LoadoutSelectionElement : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _weaponIcon;
    [SerializeField] private Image _background;
    [SerializeField] private GameObject _newIndicator;
    [Tooltip("Icon of an empty loadout slot, per EWeaponType.")]
    [SerializeField] private Sprite[] _emptySlotIcons;

    public UnityEventRuntimeWeapon OnButtonPressed = new UnityEventRuntimeWeapon();

    private RuntimeWeapon _weapon;

    public Button Button => _button;

    private void Awake()
    {
        _button.onClick.AddListener(() => OnButtonPressed.Invoke(_weapon));
    }

    public void UpdateDisplay(RuntimeWeapon weapon, int index, bool isLoadoutSlot)
    {
        _weapon = weapon;
        _newIndicator.SetActive(!isLoadoutSlot && weapon != null && weapon.JustCrafted);

        if (weapon == null)
        {
            _weaponIcon.sprite = _emptySlotIcons[index];
            _background.color = Color.white;
            return;
        }

        _weaponIcon.sprite = weapon.Sheet.WeaponData.Icon;
        _background.color = RarityConfig.RarityConfiguration.Colors[(int)weapon.Sheet.Rarity];
    }
}
