/*
 * Keeps Inspector references to four text labels, for damage, critical chance, elemental buff and
 * total ammo.
 */
using TMPro;
using UnityEngine;

public class UpgradeStatsPanelController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _damageText;
	[SerializeField] private TextMeshProUGUI _criticalChanceText;
	[SerializeField] private TextMeshProUGUI _elementalBuffText;
	[SerializeField] private TextMeshProUGUI _totalAmmoText;

	public void UpdateValuesDisplay(int index, int value)
	{
	}
}
