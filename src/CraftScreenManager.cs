/*
 * Drives a popup that lets the player craft, rank up or raise one trait of the weapon selected in
 * the Gundex screen. A caller sets the trait with SetTrait, then opens the popup with
 * EnableScreen, which stores the recipe, operation and rarity and shows the matching sub-panel.
 * The craft button then spends the recipe's ingredients and currencies and applies the operation
 * to the selected weapon. It also reports allegiance and analytics, refreshes the Gundex views,
 * hides the popup and saves. With a null recipe the popup only hides its recipe view and craft
 * button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftScreenManager : MonoBehaviour
{
    #region References
    [Header("Asset References")]
    [SerializeField] private WeaponInfoScreenManager _weaponInfo;
    [Header("Scene References")]
    [SerializeField] private AllegianceBarTooltip _allegianceBarTooltip;
    [SerializeField] private RecipeDisplayManager _recipeDisplayManager;
    [SerializeField] private WeaponInfoScreenManager _weaponInfoScreenManager;
    [SerializeField] private Button _craftButton;
    [SerializeField] private K10.Localization.TextMeshLocalizer _buttonText;
    [SerializeField] private TextMeshProUGUI _rebelPtsText;
    [SerializeField] private string[] _buttonTexts;
    [SerializeField] private GameObject _recipeDisplayPanel;
    [SerializeField] private Button _returnButton;
    [Header("Rank Up Refs")]
    [SerializeField] private GameObject _rankUpGO;
    [Header("Trait Up Refs")]
    [SerializeField] private GameObject _traitUpGO;
    [SerializeField] private K10.Localization.TextMeshLocalizer _traitTitleText;
    [SerializeField] private TextMeshProUGUI _currentTraitValue;
    [SerializeField] private TextMeshProUGUI _nextTraitValue;
    [SerializeField] private Button _help;
    [SerializeField] private TraitTooltip _traitTooltip;

    [SerializeField] private Image _traitIcon;
    int _weaponLevelIndex;
    #endregion
    [SerializeField] private GundexScreenManager _gundexScreen;
    private UnityEventVoid _onUpgradePressed = new UnityEventVoid();
    WeaponRecipe _currentRecipe;
    EWeaponOperation _currentOperation;
    /// <summary>
    /// Gate for OnButtonPressed. It is cleared at the start of every EnableScreen call and set only
    /// when a non-null recipe passes BlitzHelpers.CanCraft.
    /// </summary>
    bool _canCraft;
    /// <summary>
    /// Trait used by the trait-up panel, the help tooltip and the trait upgrade. It changes only
    /// through SetTrait, so it must be set before EnableScreen opens a trait-up screen.
    /// </summary>
    EWeaponTrait _trait;

    ERarity _rarity;

    private void Start()
    {
        _craftButton.onClick.AddListener(OnButtonPressed);
        _returnButton.onClick.AddListener(OnReturnButtonPressed);
        // The tooltip reads _trait when clicked, not when the listener is added, so it follows
        // later SetTrait calls.
        _help.onClick.AddListener(()=> 
        {
            _traitTooltip.Show(_trait);   
        });

    }

    public void OnReturnButtonPressed()
    {
        _rankUpGO.SetActive(false);
        _traitUpGO.SetActive(false);
        gameObject.SetActive(false);
    }

    public void EnableScreen(WeaponRecipe recipe, EWeaponOperation operation, ERarity rarity)
    {
        // Cleared first so that a null recipe, which returns early, leaves OnButtonPressed
        // returning at once even if an earlier call allowed crafting.
        _canCraft = false;
        if (recipe == null)
        {
            SetFullUpgraded();
            return;
        }
        _rarity = rarity;
        _currentOperation = operation;
        // Only rank-up and trait-up have their own sub-panels; craft falls through to the default
        // case and shows just the shared recipe view.
        switch (operation)
        {
            case EWeaponOperation.rankUp:
                EnableRankUpDisplay();
                break;
            case EWeaponOperation.traitUp:
                EnableTraitUpDisplay();
                break;
            default:
                break;
        }
        // _buttonTexts is indexed by the operation's integer value, so it needs one entry per
        // operation, in enum order.
        _buttonText.TextCode = _buttonTexts[(int)operation];
        _rebelPtsText.text = GlobalStatsManager.GetWeaponUpAllegiance(rarity, operation).ToString();

        _currentRecipe = recipe;

        _canCraft = BlitzHelpers.CanCraft(recipe);
        gameObject.SetActive(true);
        _recipeDisplayManager.gameObject.SetActive(true);
        _recipeDisplayManager.UpdateRecipeDisplay(recipe);
        _craftButton.gameObject.SetActive(true);
        _recipeDisplayPanel.SetActive(true);
        // When the recipe is unaffordable the button stays visible but cannot be clicked.
        _craftButton.interactable = _canCraft;
    }

    private void EnableRankUpDisplay()
    {
        _rankUpGO.SetActive(true);
    }
    private void EnableTraitUpDisplay()
    {
        _traitUpGO.SetActive(true);
        _traitIcon.sprite = RarityConfig.RarityConfiguration.GetTraitIcon(_trait);
        _traitTitleText.TextCode = _trait.ToString();
        // Shows the trait's display at the current level and at the next one; with statLevel 2 the
        // two labels show levels 2 and 3.
        int statLevel = _gundexScreen.SelectedWeapon.GetStatLevel(_trait);
        RuntimeWeaponStat stat = _gundexScreen.SelectedWeapon.GetStat(_trait);
        _currentTraitValue.text = stat.GetStatDisplayAtLevel(statLevel);
        _nextTraitValue.text = stat.GetStatDisplayAtLevel(statLevel + 1);
    }

    public void SetTrait(EWeaponTrait trait)
    {
        _trait = trait;
    }

    /// <summary>
    /// Used when there is no recipe: hides the recipe view and craft button without activating the
    /// popup itself.
    /// </summary>
    private void SetFullUpgraded()
    {
        _recipeDisplayPanel.SetActive(false);
        _recipeDisplayManager.gameObject.SetActive(false);
        _recipeDisplayPanel.SetActive(false);
        _craftButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike OnReturnButtonPressed, this also refreshes the weapon info screen so it shows the
    /// weapon's state after an operation.
    /// </summary>
    public void DisableScreen()
    {
        gameObject.SetActive(false);
        _rankUpGO.SetActive(false);
        _traitUpGO.SetActive(false);
        _weaponInfoScreenManager.UpdateGUIData();
    }

    private void OnButtonPressed()
    {
        if (!_canCraft)
            return;

        // Resources are spent before the operation is applied to the weapon.
        ConsumeRecipeResources(_currentRecipe);

        int allegianceEarned = 0;
        
        // Allegiance progress is read before the operation runs, so the tooltip gets the balance
        // as it stood on the press. currentValue is the amount past the current level's total: a
        // balance of 250 with a level total of 200 gives 50. targetValue is what the next level
        // needs.
        int allegianceLevel = GlobalStatsManager.GetAllegianceLevel(GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance));
        int totalAllegianceAtLevel = GlobalStatsManager.GetTotalAllegianceAtLevel(allegianceLevel);
        int currentValue = GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance) - totalAllegianceAtLevel;
        int targetValue = GlobalStatsManager.GetAllegianceNeededToLevelUp(allegianceLevel + 1);
        RuntimeWeapon weapon = _gundexScreen.SelectedWeapon;

        switch (_currentOperation)
        {
            case EWeaponOperation.craft:
                _gundexScreen.SelectedWeapon.Craft();

                _gundexScreen.SelectedWeapon.SetJustCrafted(true);
                _weaponInfo.StartUnlockRoutine();
                SoundConfiguration.PlaySound(SoundConfiguration.GunCraft);
                allegianceEarned = GlobalStatsManager.WeaponUpAllegiance(_rarity, EWeaponOperation.craft);
                GlobalAnalyticsManager.CraftWeapon(weapon.Sheet.name, GlobalStatsManager.GetLastClearedStage());
                break;
            case EWeaponOperation.rankUp:
                _gundexScreen.SelectedWeapon.RankUp();
                allegianceEarned = GlobalStatsManager.WeaponUpAllegiance(_rarity, EWeaponOperation.rankUp);
                GlobalAnalyticsManager.WeaponRankUpgrade(weapon.Sheet.name, weapon.Rank, GlobalStatsManager.GetLastClearedStage());
                break;
            case EWeaponOperation.traitUp:
                _gundexScreen.SelectedWeapon.UpgradeStat(_trait);
                allegianceEarned = GlobalStatsManager.WeaponUpAllegiance(_rarity, EWeaponOperation.traitUp);
                GlobalAnalyticsManager.WeaponTraitUpgrade(weapon.Sheet.name, _trait, weapon.GetStatLevel(_trait), GlobalStatsManager.GetLastClearedStage());
                break;
        }
        // Refreshes the recipe view, then the Gundex tabs and grid, so the affordability shown
        // elsewhere reflects the spent resources.
        _recipeDisplayManager.UpdateRecipeDisplay(_currentRecipe);
        _gundexScreen.UpdateTabs();
        _gundexScreen.UpdateGridElements();

        _allegianceBarTooltip.Show(allegianceEarned, currentValue, targetValue, _currentOperation);

        // The popup hides after every successful operation, and saving comes last, after the UI
        // has been updated.
        DisableScreen();

        GlobalStatsManager.SaveGame();
    }

    private void ConsumeRecipeResources(WeaponRecipe recipe)
    {
        // Each ingredient entry is consumed by its id and amount; the soft and hard currency costs
        // follow, then the save is written.
        for (int i = 0; i < recipe.IngredientsCost.Count; i++)
        {
            GlobalStatsManager.ConsumeIngredient(recipe.IngredientsCost[i].Ingredient.Id, recipe.IngredientsCost[i].Amount);
        }

        GlobalStatsManager.ConsumeCurrency(ECurrencyType.SoftCurrency, recipe.SoftCurrencyCost);
        GlobalStatsManager.ConsumeCurrency(ECurrencyType.HardCurrency, recipe.HardCurrencyCost);

        GlobalStatsManager.SaveGame();
    }
}
