using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade button for one trait of the shown weapon. It shows the trait icon, a fill bar, a plus
/// sign and a notification.
/// </summary>
public class StatUpgradeButton : MonoBehaviour
{	

	[SerializeField]
	WeaponInfoScreenManager _weaponScreen;
	
	[SerializeField] 
	private EWeaponTrait _stat;

	[SerializeField] 
	private Button _button;

	[SerializeField] 
	Image _traitIcon, _traitBar;

	[SerializeField] 
	GameObject _plusSign;

	[SerializeField] 
	private NotificatioController _notification;

	private RuntimeWeapon _weapon;
	private bool _showNotification;
	public bool ShowNotification => _showNotification;
	
	/// <summary>
	/// In the editor this replaces any inspector value with the Button on the same object.
	/// </summary>
	void OnValidate()
	{
		_button = GetComponent<Button>();
	}

	public void SetStat(EWeaponTrait stat)
	{
		_stat = stat;
		
		_traitIcon.sprite = RarityConfig.RarityConfiguration.GetTraitIcon(stat);
	}

	private void Start()
	{
		_button.onClick.AddListener(Click);
	}

	/// <summary>
	/// Must run before Click or UpdateBar, which both read _weapon.
	/// </summary>
	public void UpdateValue(RuntimeWeapon weapon)
	{
		//Disable button when weapon cannot level up this trait anymore
		if(!weapon.Sheet.UpgradableStats.Contains(_stat))
        {
			_button.interactable = false;
        }
		else
        {
			_button.interactable = true;
		}

		_weapon = weapon;

		_showNotification = false;
		
		int statLevel = _weapon.GetStatLevel(_stat);

		// 10 is the trait level cap, so the plus sign shows only below it.
		_plusSign.SetActive(statLevel < 10);

		if(_plusSign.activeSelf)
        {
			bool isAvailable = BlitzHelpers.CanCraft(weapon.TraitUpRecipe(_stat));
			// The weapon still has trait points to spend while Level is below TotalTraitUpgrade.
			bool hasStock = _weapon.Level < _weapon.TotalTraitUpgrade;

			_showNotification = isAvailable && hasStock;

			if(isAvailable && hasStock)
            {
				_notification.TurnOn(false);
			}
			else
            {
				_notification.TurnOff();
			}
		}
		if (_showNotification)
		{
			_notification.TurnOn(false);
		}
		else
		{
			_notification.TurnOff();
		}

		UpdateBar();
	}

	/// <summary>
	/// The upgrade itself happens on the craft screen opened by the info screen.
	/// </summary>
	public void Click()
	{
		int statLevel = _weapon.GetStatLevel(_stat);

		//Cut early if the weapon has reached the max number of upgrades it can have
		if (_weapon.Level >= _weapon.TotalTraitUpgrade) return;
		//Cut early if the trait has reached the max number of upgrades it can have
		if (statLevel >= 10) return;

		_weaponScreen.UpgradeStat(_stat);

		UpdateBar();
	}

	private void UpdateBar()
	{
		int statLevel = _weapon.GetStatLevel(_stat);

		// The bar empties as the level rises: level 0 gives 1, level 4 gives 0.6, level 10 gives
		// 0.
		_traitBar.fillAmount = Mathf.Lerp(1, 0, statLevel / 10f);
	}
}
