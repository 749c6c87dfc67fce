/*
 * Shows one weapon stat's localized abbreviation and its value at the weapon's current level, or
 * ??? when no weapon is given.
 */
using K10.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponStatDisplay: MonoBehaviour
{
    [SerializeField] private EWeaponTrait _stat;
    [SerializeField] private TextMeshLocalizer _statName;
    [SerializeField] private TextMeshProUGUI _statValue;

    private void OnValidate()
    {
        // In the editor, the object is renamed after the stat and the label key becomes Stat +
        // trait name + Abbreviation.
        gameObject.name = _stat.ToString() + "Display";

        _statName.TextCode = "Stat" + _stat.ToString() + "Abbreviation";
    }

    public void UpdateValue(RuntimeWeapon weapon)
    {
        if(weapon == null)
        {
	        _statValue.text = "???";
            return;
        }

        _statValue.text = weapon.GetStat(_stat).GetStatDisplayAtCurrentLevel();
    }
}
