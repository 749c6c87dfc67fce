/*
 * Shows one weapon in the Gundex grid and forwards its clicks. The icon is a dark silhouette until
 * the weapon is crafted. The background sprite shows whether the weapon is maxed, affordable to
 * rank up or craft, or neither.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GundexDisplayElement : MonoBehaviour
{
    #region References
    [HeaderAttribute("Scene References")]
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private Image _weaponIcon;
    [HeaderAttribute("Asset References")]
    [SerializeField] private Sprite _lockedWeaponSprite;
    [SerializeField] private Sprite _maxedWeaponSprite;
    [SerializeField] private Sprite _upgradeableWeaponSprite;
    [SerializeField] private Sprite _craftableWeaponSprite;
    [SerializeField] private Sprite _validWeaponSprite;
    #endregion

    [HideInInspector] public UnityEventRuntimeWeapon _onButtonPressed;

    private RuntimeWeapon _myWeapon;
    public RuntimeWeapon MyWeapon
    {
        get { return _myWeapon; }
        set { _myWeapon = value; }
    }

    private void Start()
    {
        // The listener reads _myWeapon at click time, so it sends whichever weapon was last
        // assigned.
        GetComponent<Button>().onClick.AddListener(() => _onButtonPressed.Invoke(_myWeapon));
    }

    public void UpdateDisplayData(RuntimeWeapon weapon)
    {
        _myWeapon = weapon;
        UpdateDisplayData();
    }

    public void UpdateDisplayData()
    {
        if (_myWeapon == null) { return; }
        bool crafted = _myWeapon.Crafted;
        _weaponIcon.sprite = _myWeapon.Sheet.WeaponData.Icon;
        _weaponIcon.SetNativeSize();

        _weaponIcon.GetComponent<Shadow>().enabled = crafted;
        _weaponIcon.color = crafted ? Color.white : Color.black;
        // Weapons without a craft recipe keep their current background.
        if(_myWeapon.Sheet.CraftRecipe == null) { return; }

        if (crafted)
        {
            // Background priority for crafted weapons is maxed, then rank-up affordable, then
            // plain valid; affordability checks ingredients and soft currency only.
            if (MyWeapon.FullyUpgraded)
            {
                _backgroundImage.sprite = _maxedWeaponSprite;
            }
            else if (GlobalStatsManager.CanBeCrafted(_myWeapon.RankUpRecipe.IngredientsCost, _myWeapon.RankUpRecipe.SoftCurrencyCost))
            {
                _backgroundImage.sprite = _upgradeableWeaponSprite;
            }
            else
            {
                _backgroundImage.sprite = _validWeaponSprite;
            }
        }
        else
        {
            // Uncrafted weapons show as craftable when the craft recipe's ingredients and soft
            // currency are available, and as locked otherwise.
            if (GlobalStatsManager.CanBeCrafted(_myWeapon.Sheet.CraftRecipe.IngredientsCost, _myWeapon.Sheet.CraftRecipe.SoftCurrencyCost))
            {
                _backgroundImage.sprite = _craftableWeaponSprite;
            }
            else
            {
                _backgroundImage.sprite = _lockedWeaponSprite;
            }
        }
    }
}
