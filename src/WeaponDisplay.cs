/*
 * Updates the weapon HUD when ChangeEquippedWeapon or UpdateCurrentAmmo messages arrive on the
 * MessageRouter; the handlers are registered in Awake. A weapon change sets name, icon, element
 * sprite and ammo text, with no ammo count for sidearms. It then fills the remaining icon slots
 * with the other equipped weapons in cycling order and hides unused slots. Ammo updates only
 * change the current-ammo text and are ignored while a sidearm is equipped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Frictionless;
using MessageTypes;
using K10.Localization;

public class WeaponDisplay : MonoBehaviour
{
    [Header("Scene References")]
    [SerializeField] TextMeshLocalizer _weaponName;
    [SerializeField] Image[] _weaponIcons;
    [SerializeField] Image _currentWeaponElementSprite;
    [SerializeField] TextMeshProUGUI _currentAmmoText;
    [SerializeField] TextMeshProUGUI _maxAmmoText;
    [SerializeField] Image[] _ammos;

    private int _currentLoadoutIndex;
    private WeaponSheet _currentWeapon;

    public void Awake()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<ChangeEquippedWeapon>(OnChangeWeapon);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<UpdateCurrentAmmo>(OnUpdateAmmo);
    }

    void OnChangeWeapon(ChangeEquippedWeapon message)
    {
        _currentWeapon = message.weaponSheet;
        PlayerRuntimeStats runtimeStats = GlobalStatsManager.PlayerStats;

        if(_currentWeapon.WeaponType == EWeaponType.sidearm)
        {
            _currentAmmoText.text = "";
            _maxAmmoText.gameObject.SetActive(false);

        }else
        {
            // Current and max ammo are read at the index of the weapon's type here.
            UpdateAmmo(runtimeStats.CurrentAmmo[(int)_currentWeapon.WeaponType]);
            _maxAmmoText.gameObject.SetActive(true);
            _maxAmmoText.text = runtimeStats.MaxAmmo[(int)_currentWeapon.WeaponType].ToString();
        }

        _weaponName.TextCode = _currentWeapon.NameTag;

        _maxAmmoText.color = ConfigurationsCache.AmmoConfiguration.GetColor(_currentWeapon.AmmoType);
        _weaponIcons[0].sprite = _currentWeapon.WeaponData.Icon;
        _currentWeaponElementSprite.sprite = ConfigurationsCache.ElementsInfo.ElementSprites[(int)_currentWeapon.Element];

        // The next free slot. Empty equipped entries are skipped, so the filled slots stay packed
        // from slot 1 upward.
        int displayIndex = 1;

        for(int i=1;i<_weaponIcons.Length;i++)
        {

            // Wraps past the end. For example, 3 icons and equipped index 2 give indices 0 then 1.
            // The wrap uses the icon count, so EquipedWeapons needs at least that many entries.
            var arrayIndex = (int)Mathf.Repeat(runtimeStats.EquipedWeaponIndex + i, _weaponIcons.Length);
            var nextWeapon = runtimeStats.EquipedWeapons[arrayIndex];
            if (nextWeapon != null)
            {
                // The icon's parent is the slot object that is shown or hidden.
                _weaponIcons[displayIndex].transform.parent.gameObject.SetActive(true);
                _weaponIcons[displayIndex].sprite = nextWeapon.WeaponData.Icon;
                if (nextWeapon.WeaponType == EWeaponType.sidearm)
                {
                    // _ammos is offset by one because slot 0, the current weapon, has no bar.
                    // Sidearms show a full bar.
                    _ammos[displayIndex - 1].fillAmount = 1f;
                }
                else
                {
                    _ammos[displayIndex - 1].fillAmount = (float)runtimeStats.CurrentAmmo[arrayIndex] / (float)runtimeStats.MaxAmmo[arrayIndex];
                    _ammos[displayIndex - 1].color = ConfigurationsCache.AmmoConfiguration.GetColor(nextWeapon.AmmoType);
                }
                displayIndex++;
            }
        }

        // Hides the slots left over after skipped empty entries and clears their sprites.
        for (int i = displayIndex; i < _weaponIcons.Length; i++)
        {
            _weaponIcons[i].transform.parent.gameObject.SetActive(false);
            _weaponIcons[i].sprite = null;
        }
    }

    void OnUpdateAmmo(UpdateCurrentAmmo message)
    {
        // The null check lets ammo updates through before any weapon has been set.
        if (_currentWeapon != null && _currentWeapon.WeaponType == EWeaponType.sidearm)
            return;

        UpdateAmmo(message.current);
    }
    void UpdateAmmo(int currentAmmo)
    {
        _currentAmmoText.text = currentAmmo.ToString();
    }
}
