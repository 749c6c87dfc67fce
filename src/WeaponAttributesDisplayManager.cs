/*
 * Stores the chosen weapon and asks each StatUpgradeButton in the list to refresh for it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class WeaponAttributesDisplayManager : MonoBehaviour
{
	[SerializeField]
	private List<StatUpgradeButton> _stats;

	private void OnValidate()
    {
    }

    private RuntimeWeapon _currentWeapon;
    private bool _displayUpgrade;

    public void UpdateAttributesDisplay(RuntimeWeapon newWeapon, int upgradeIndex)
    {
        _currentWeapon = newWeapon;
        _displayUpgrade = _currentWeapon.Crafted && !_currentWeapon.FullyUpgraded;

        UpdateAttributeTexts();
    }

	private void UpdateAttributeTexts()
    {
		for (int i = 0; i < _stats.Count; i++)
        {
			// Each button gets the weapon looked up again from GlobalStatsManager by its sheet
			// name, not the instance passed to UpdateAttributesDisplay.
			_stats[i].UpdateValue(GlobalStatsManager.GetWeapon(_currentWeapon.Sheet.name));
        }
    }
}
