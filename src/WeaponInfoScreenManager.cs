/*
 * Drives the weapon info screen. EnableScreen looks up the player's RuntimeWeapon for a sheet,
 * then UpdateGUIData fills the widgets from it. Crafted weapons get rank stars, stat values and
 * per-trait upgrade buttons; locked ones get placeholder texts, hidden icons and a craft button.
 * The upgrade button and the StatUpgradeButton entries open the shared CraftScreenManager with a
 * rank-up, craft or trait-up recipe. _selectedWeapon is shared state, so UpdateGUIData and the
 * button handlers depend on EnableScreen having run.
 */
using System.Collections;
using System.Collections.Generic;
using Frictionless;
using K10.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponInfoScreenManager: MonoBehaviour
{
    /// <summary>
    /// Seconds UnlockRoutine waits after firing the Unlock trigger before redrawing the screen.
    /// </summary>
    [SerializeField] float _unlockWeaponAnimation = 1.2f;

    [Header("Asset References")]
    [SerializeField] private Sprite[] _weaponNameBackgroundSprites;
    [SerializeField] private Sprite[] _weaponClassIcons;
    [SerializeField] private Sprite[] _traitAssets;
    [SerializeField] private TextMeshProUGUI _traitPoints;

    [Header("Weapon Data Display")]
    [SerializeField] private Image _weaponIcon;
    [SerializeField] private Image _weaponElementIcon;
    [SerializeField] private TextMeshLocalizer _weaponElementText;
    [SerializeField] private Image _weaponClassIcon;
    [SerializeField] private TextMeshLocalizer _weaponClassText;
    [SerializeField] private Image _weaponAmmoIcon;
    [SerializeField] private TextMeshProUGUI _weaponAmmoText;
    [SerializeField] private TextMeshLocalizer _weaponNameText;
    [SerializeField] private TextMeshLocalizer _weaponDescriptionText;
    [SerializeField] private WeaponStatDisplay[] _weaponStats;
    [SerializeField] private StatUpgradeButton[] _statUpgradeButtons;
	[SerializeField] private NotificatioController _craftNotification;

	[Header("Weapongraphics")]
	[SerializeField] private Image _rankStarsImage;
	[SerializeField] private Sprite[] _rankSprites;
	
	[Header("Other Screen Fields")]
	[Space]
	[SerializeField] private Button _upgradeButton;
	[SerializeField] private TextMeshLocalizer _upgradeButtonText;
    [SerializeField] private Button _returnButton;
	[SerializeField] private CraftScreenManager _upgradeScreen;

    [Header("Unlock")]
    [SerializeField] private Animator _weaponAnimator;

    private RuntimeWeapon _selectedWeapon;

    void Start()
    {
	    // The upgrade screen starts hidden and is opened later through OnUpgradeButtonPressed or
	    // UpgradeStat.
	    _upgradeScreen.DisableScreen();

	    _upgradeButton.onClick.AddListener(OnUpgradeButtonPressed);
	    _returnButton.onClick.AddListener(OnReturnButtonPressed);
    }

    public void EnableScreen(WeaponSheet weapon)
    {
        gameObject.SetActive(true);

        _selectedWeapon = GlobalStatsManager.GetWeapon(weapon.name);

        // UpdateGUIData sets this notification again whenever the upgrade button is shown. This
        // value therefore stands only when a crafted weapon is fully upgraded and the button is
        // hidden.
        if(_selectedWeapon.CanRankUp())
        {
			_craftNotification.TurnOn(false);

		}
        else
        {
	        _craftNotification.TurnOff();
        }

        UpdateGUIData();
    }

    public void DisableScreen()
    {
        gameObject.SetActive(false);
    }

    public void StartUnlockRoutine()
    {
        StartCoroutine(UnlockRoutine());
    }

    IEnumerator UnlockRoutine()
    {
        _weaponAnimator.SetTrigger("Unlock");
        yield return new WaitForSeconds(_unlockWeaponAnimation);
        UpdateGUIData();
    }

    public void UpdateGUIData()
    {
        _weaponIcon.sprite = _selectedWeapon.Sheet.WeaponData.Icon;
        _weaponIcon.SetNativeSize();

        if (_selectedWeapon.Crafted)
        {
	        _rankStarsImage.gameObject.SetActive(true);
            // Rank indexes _rankSprites directly, so the array needs one sprite for each rank
            // value from 0 up to the highest rank.
            _rankStarsImage.sprite = _rankSprites[_selectedWeapon.Rank];

            _upgradeButton.interactable = true;
            // The button stays interactable but is hidden once the weapon is fully upgraded.
            _upgradeButton.gameObject.SetActive(!_selectedWeapon.FullyUpgraded);

            _upgradeButtonText.TextCode = "Upgrade";
            
            if (_upgradeButton.gameObject.activeSelf)
            {
	            if (_selectedWeapon.CanRankUp())
	            {
		            _craftNotification.TurnOn(false);
	            }
	            else
	            {
		            _craftNotification.TurnOff();
	            }
            }

			_weaponAmmoIcon.enabled = true;
            _weaponClassIcon.enabled = true;
            _weaponElementIcon.enabled = true;

            _weaponNameText.TextCode = _selectedWeapon.Sheet.NameTag;
            _weaponDescriptionText.TextCode = _selectedWeapon.Sheet.DescriptionTag;

            // LockState is 1 for crafted weapons and 0 for locked ones.
            _weaponAnimator.SetFloat("LockState", 1);

            // Element and weapon type enum values index the sprite arrays, so the array order must
            // follow the enum order.
            _weaponElementIcon.sprite = ConfigurationsCache.ElementsInfo.ElementSprites[(int)_selectedWeapon.Sheet.Element];
            _weaponElementText.TextCode = _selectedWeapon.Sheet.Element.ToString();

            _weaponClassIcon.sprite = _weaponClassIcons[(int)_selectedWeapon.Sheet.WeaponType];
            _weaponClassText.TextCode = _selectedWeapon.Sheet.WeaponType.ToString();

            _weaponAmmoIcon.sprite = ConfigurationsCache.AmmoConfiguration.GetSprite(_selectedWeapon.Sheet.AmmoType);
            _weaponAmmoText.GetComponent<TextMeshLocalizer>().TextCode = _selectedWeapon.Sheet.AmmoType.ToString();

            _weaponAmmoText.color = ConfigurationsCache.AmmoConfiguration.GetColor(_selectedWeapon.Sheet.AmmoType);

            for (int i = 0; i < _weaponStats.Length; i++)
            {
                _weaponStats[i].UpdateValue(_selectedWeapon);
            }
            

            // The loop runs over the buttons, not the traits. UpgradableStats needs at least as
            // many entries as _statUpgradeButtons, and button i is bound to trait i.
            for (int i = 0; i < _statUpgradeButtons.Length; i++)
            {
                EWeaponTrait trait = _selectedWeapon.Sheet.UpgradableStats[i];
                
                _statUpgradeButtons[i].gameObject.SetActive(true);

				// SetStat runs before UpdateValue because UpdateValue reads the button's stored
				// trait.
				_statUpgradeButtons[i].SetStat(trait);
				_statUpgradeButtons[i].UpdateValue(_selectedWeapon);
			}
		}
        else
        {
            _rankStarsImage.gameObject.SetActive(false);
            _upgradeButton.gameObject.SetActive(true);
			// The craft button is clickable only once enough recipes are collected: 3 of 3 enables
			// it, 2 of 3 does not.
			_upgradeButton.interactable = _selectedWeapon.RecipeCount >= _selectedWeapon.Sheet.RecipesCountToUnlock;
			_upgradeButtonText.TextCode = "Craft";

			_weaponNameText.TextCode = "WEAPONLOCKEDNAME";
            _weaponDescriptionText.TextCode = "WEAPONLOCKEDNAME";

            _weaponAnimator.SetFloat("LockState", 0);
            _weaponElementIcon.enabled = false;
            _weaponElementText.TextCode = "WEAPONLOCKEDNAME";

            _weaponClassIcon.enabled = false;
            _weaponClassText.TextCode = "WEAPONLOCKEDNAME";

            _weaponAmmoIcon.enabled = false;
            _weaponAmmoText.text = string.Empty;

            if (_upgradeButton.gameObject.activeSelf)
            {
	            if (_selectedWeapon.CanCraft())
	            {
		            _craftNotification.TurnOn(false);
	            }
	            else
	            {
		            _craftNotification.TurnOff();
	            }
            }

			foreach (WeaponStatDisplay statDisplay in _weaponStats)
			{
				// Passing null makes each stat display show its placeholder text.
				statDisplay.UpdateValue(null);
			}

            foreach (StatUpgradeButton upgradeButton in _statUpgradeButtons)
            {
                upgradeButton.gameObject.SetActive(false);
            }
        }
        
        // Shows upgrades made over the total allowed, for example 2/5.
        _traitPoints.text = _selectedWeapon.UpgradesMade.ToString()+ "/"+_selectedWeapon.TotalTraitUpgrade;

        // Once the third stage flag is set, the trait tutorial plays if a trait-up recipe for any
        // of the first 15 trait enum values can be crafted. The break stops the check at the first
        // match.
        if (GlobalStatsManager.PlayerSave.StagesUnlocked[2])
        {
	        for (int i = 0; i < 15; i++)
	        {
		        if (GlobalStatsManager.CanBeCrafted(_selectedWeapon.TraitUpRecipe((EWeaponTrait)i)))
		        {
			        TutorialController.Instance.PlayTutorial(ETutorialKey.weaponTrait);
			        break;
		        }
	        }
        }
	        
        // Only the first rank-up recipe is checked for the rank tutorial, whether or not the
        // weapon is crafted.
        if (GlobalStatsManager.CanBeCrafted(_selectedWeapon.Sheet.RankUpRecipes[0]))
        {
	        TutorialController.Instance.PlayTutorial(ETutorialKey.weaponRank);
        }
    }

    public void OnUpgradeButtonPressed()
    {
        // Crafted weapons open their rank-up recipe and locked ones open the craft recipe; both
        // calls pass the sheet's rarity.
        if (_selectedWeapon.Crafted)
        {
            _upgradeScreen.EnableScreen(_selectedWeapon.RankUpRecipe, EWeaponOperation.rankUp, _selectedWeapon.Sheet.Rarity);
		}
        else
        {
            _upgradeScreen.EnableScreen(_selectedWeapon.Sheet.CraftRecipe, EWeaponOperation.craft, _selectedWeapon.Sheet.Rarity);
		}
    }
	
	public void UpgradeStat(EWeaponTrait trait)
	{
		// The trait is handed to the upgrade screen before EnableScreen, so it is set when the
		// trait-up recipe opens.
		_upgradeScreen.SetTrait(trait);
		
		_upgradeScreen.EnableScreen(_selectedWeapon.TraitUpRecipe(trait), EWeaponOperation.traitUp, _selectedWeapon.Sheet.Rarity);
    }

    public void OnReturnButtonPressed()
    {
        // Leaving the screen goes through a ChangeScreen message from info to gundex on the
        // resolved MessageRouter, not by disabling this object.
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.ChangeScreen() { from = EMenuScreen.info, to = EMenuScreen.gundex });
    }
}
