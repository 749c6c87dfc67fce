using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The weapon collection: one tab per EWeaponType, each listing the save's weapons of that type.
/// A tab's badge is on while one of its weapons can be crafted, ranked up or raised. Pressing a
/// weapon selects it and opens its info screen.
/// </summary>
public class GundexScreenManager : MonoBehaviour
{
    [SerializeField] private WeaponInfoScreenManager _weaponInfoScreen;
    [SerializeField] private GameObject _gundexDisplayElementModel;
    [SerializeField] private Transform _gridContentHolder;
    [Tooltip("Tab button per EWeaponType.")]
    [SerializeField] private Button[] _tabButtons;
    [Tooltip("Tab badge per EWeaponType.")]
    [SerializeField] private NotificatioController[] _tabNotifications;

    private List<GundexDisplayElement> _gridElements = new List<GundexDisplayElement>();
    private EWeaponType _selectedTab;
    private RuntimeWeapon _selectedWeapon;

    public RuntimeWeapon SelectedWeapon => _selectedWeapon;

    private void Awake()
    {
        for (int i = 0; i < _tabButtons.Length; i++)
        {
            EWeaponType type = (EWeaponType)i;
            _tabButtons[i].onClick.AddListener(() => SelectTab(type));
        }
    }

    private void OnEnable()
    {
        UpdateTabs();
        UpdateGridElements();
    }

    private void SelectTab(EWeaponType type)
    {
        _selectedTab = type;
        UpdateTabs();
        UpdateGridElements();
    }

    /// <summary>
    /// The selected tab's button is not interactable.
    /// </summary>
    public void UpdateTabs()
    {
        for (int i = 0; i < _tabButtons.Length; i++)
        {
            _tabButtons[i].interactable = (EWeaponType)i != _selectedTab;

            bool canImprove = GlobalStatsManager.PlayerSave.RuntimeWeapons.Exists(weapon => (int)weapon.Sheet.WeaponType == i &&
                (weapon.CanCraft() || (weapon.Crafted && (weapon.CanRankUp() || weapon.CanUpgradeAnyTrait()))));

            if (canImprove)
            {
                _tabNotifications[i].TurnOn(false);
            }
            else
            {
                _tabNotifications[i].TurnOff();
            }
        }
    }

    /// <summary>
    /// Elements are pooled: created when the list outgrows the grid, hidden when not needed.
    /// </summary>
    public void UpdateGridElements()
    {
        List<RuntimeWeapon> weapons = GlobalStatsManager.PlayerSave.RuntimeWeapons.FindAll(weapon => weapon.Sheet.WeaponType == _selectedTab);

        while (_gridElements.Count < weapons.Count)
        {
            GundexDisplayElement element = Instantiate(_gundexDisplayElementModel, _gridContentHolder).GetComponent<GundexDisplayElement>();
            element._onButtonPressed.AddListener(OnWeaponPressed);
            _gridElements.Add(element);
        }

        for (int i = 0; i < _gridElements.Count; i++)
        {
            _gridElements[i].gameObject.SetActive(i < weapons.Count);

            if (i < weapons.Count)
            {
                _gridElements[i].UpdateDisplayData(weapons[i]);
            }
        }
    }

    private void OnWeaponPressed(RuntimeWeapon weapon)
    {
        _selectedWeapon = weapon;
        _weaponInfoScreen.EnableScreen(weapon.Sheet);
    }
}
