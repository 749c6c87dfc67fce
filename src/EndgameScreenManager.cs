/*
 * Builds the end-of-run rewards screen from the loot collected during the run and animates it in
 * stages. Start runs Initialize, which tallies currencies and builds sorted display entries from
 * GlobalLootManager, creates one loot icon per entry and starts a coroutine chain. The chain runs
 * the earned allegiance counter, the allegiance bar fill, the soft and hard currency counters,
 * then the bag-to-item reveals. The Running semaphore lets a stage wait for the counters it
 * started, and any left click sets _skip so the remaining stages jump to their final values. The
 * confirm button processes the loot and returns to the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class DisplayIngredientData
{
    public Sprite Icon;
    public int Count;
    public string NameKey;
    public ERarity Rarity;
    public ELootType DropType;

    /// <summary>
    /// Sort key used by SortByScore in ascending order. A recipe gets its rarity value and any
    /// other drop gets 10 plus rarity, so recipes come first while rarity values stay below 10. A
    /// rarity-2 recipe gets 2 and a rarity-0 ingredient gets 10.
    /// </summary>
    public int Priority;

    public DisplayIngredientData(Sprite icon, int count, string nameKey, ERarity rarity, ELootType dropType)
    {
        if (dropType == ELootType.Recipe)
        {
            Priority = (int)rarity;
        }
        else
        {
            Priority = 10 + (int)rarity;
        }

        DropType = dropType;
        Icon = icon;
        Count = count;
        NameKey = nameKey;
        Rarity = rarity;
    }
}

public class EndgameScreenManager : MonoBehaviour
{
    #region References
    [HeaderAttribute("Asset References")]
    [SerializeField] K10.Localization.TextMeshLocalizer _title;
    [SerializeField] GameObject _lootIconElement;
    [HeaderAttribute("Scene References")]
    [SerializeField] private Canvas _canvas;
    [SerializeField] private GameObject _lootIconsLayoutGrid;
    [SerializeField] private TextMeshProUGUI _softCurrencyText;
    [SerializeField] private TextMeshProUGUI _hardCurrencyText;
    [SerializeField] private Button _confirmationButton;
    #endregion

    #region Allegiance Variables

    public float barFillDuration = 1;
    [Space]
    [SerializeField] private Slider _allegianceProgressionBar;
    [SerializeField] private TextMeshProUGUI _allegianceEarnedText;
    [SerializeField] private TextMeshProUGUI _allegianceCurrentText;
    [SerializeField] private TextMeshProUGUI _allegianceTargetText;
    [SerializeField] private TextMeshProUGUI _allegianceLevelText;

    int _softCurrencyEarned;
    int _hardCurrencyEarned;
    int _allegianceEarned;

    #endregion
    List<LootDisplay> _lootUIElements;

    public static string sceneToLoadOnScreen = "MainMenu";

    /// <summary>
    /// Set by any left click in Update and never cleared, so once it is set every later stage
    /// finishes instantly.
    /// </summary>
    bool _skip;

    /// <summary>
    /// Tracks running text counters: each counter a stage waits on is preceded by Block and calls
    /// Release when it ends, and the waiting stage polls Free.
    /// </summary>
    private Semaphore Running = new Semaphore();

    /// <summary>
    /// Filled by GetGlobalLootData and sorted in PopulateUIWithLootData. Its order matches
    /// _lootUIElements index for index, which ShowLootRoutine relies on.
    /// </summary>
    List<DisplayIngredientData> _ingredientsEarned = new List<DisplayIngredientData>();
    void Start()
    {
        Initialize();
        // Points the canvas at this scene's main camera.
        _canvas.worldCamera = Camera.main;
        GlobalStatsManager.SaveGame();
    }

    public void Initialize()
    {
        // Sets time back to normal speed so the WaitForSeconds delays in the reward coroutines
        // advance.
        Time.timeScale = 1;
        _lootUIElements = new List<LootDisplay>();
        GetGlobalLootData();
        PopulateUIWithLootData();

        _confirmationButton.onClick.AddListener(() => {
            GoToMenu();
        });
        // Winning a boss stage unlocks the next area.
        if (EndGameSceneManager._playerWon && GlobalStatsManager.SelectedStage.GameMode == EGameMode.boss)
        {
            GlobalStatsManager.UnlockNextArea();
        }
    }

    void GoToMenu()
    {
        GlobalLootManager.OperateCurrentLoot();

        LoadingManager.GoToMenu();
        // Detaches GoToMenu from the tutorial end event so a later tutorial end does not call it
        // again.
        TutorialController.Instance.OnEndTutorial.RemoveListener(GoToMenu);
    }
    public void UpdateHeaderText(bool win)
    {
        _title.TextCode = win ? "AreaSecured" : "MissionFailed";
    }

    private void GetGlobalLootData()
    {
        var lootCollection = GlobalLootManager.CurrentCollectedLoot;
        for (int i = 0; i < lootCollection.Count; i++)
        {
            // Types are matched exactly, so a subclass of these loot types is not picked up.
            if (lootCollection[i].GetType() == typeof(LootRecipe))
            {
                LootRecipe loot = (LootRecipe)lootCollection[i];

                _ingredientsEarned.Add(new DisplayIngredientData(loot.Weapon.WeaponData.Icon, loot.Count,
                    loot.Weapon.NameTag, loot.Weapon.Rarity, ELootType.Recipe));
            }
            else if (lootCollection[i].GetType() == typeof(LootIngredient))
            {
                var ingredient = ((LootIngredient)lootCollection[i]).Sheet;
                int amount = ((LootIngredient)lootCollection[i]).Amount;


                _ingredientsEarned.Add(new DisplayIngredientData(ingredient.Icon, amount, ingredient.name, ingredient.Rarity, ELootType.Ingredient));
            }
            else if (lootCollection[i].GetType() == typeof(LootCurrency))
            {
                // Soft, hard and allegiance amounts are summed across all drops; any other
                // currency type is ignored.
                if (((LootCurrency)lootCollection[i]).CurrencyType == ECurrencyType.SoftCurrency)
                {
                    _softCurrencyEarned += ((LootCurrency)lootCollection[i]).Amount;
                }
                else if (((LootCurrency)lootCollection[i]).CurrencyType == ECurrencyType.HardCurrency)
                {
                    _hardCurrencyEarned += ((LootCurrency)lootCollection[i]).Amount;
                }
                if (((LootCurrency)lootCollection[i]).CurrencyType == ECurrencyType.Allegiance)
                {
                    _allegianceEarned += ((LootCurrency)lootCollection[i]).Amount;
                }
            }
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _skip = true;
        }
    }

    private void PopulateUIWithLootData()
    {

        int allegianceLevel = GlobalStatsManager.GetAllegianceLevel(GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance));
        int totalAllegianceAtLevel = GlobalStatsManager.GetTotalAllegianceAtLevel(allegianceLevel);
        int currentValue = GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance) - totalAllegianceAtLevel;
        int targetValue = GlobalStatsManager.GetAllegianceNeededToLevelUp(allegianceLevel + 1);
        // Shows the level index plus one as the level number.
        _allegianceLevelText.text = (allegianceLevel + 1).ToString();
        _allegianceTargetText.text = targetValue.ToString();
        // Currency labels start at 0 and count up later in ShowCurrenciesRoutine.
        _softCurrencyText.text = "0";
        _hardCurrencyText.text = "0";
        _ingredientsEarned.Sort(SortByScore);
        for (int i = 0; i < _ingredientsEarned.Count; i++)
        {
            LootDisplay lootUI = Instantiate(_lootIconElement, _lootIconsLayoutGrid.transform).GetComponent<LootDisplay>();

            DisplayIngredientData ingredient = _ingredientsEarned[i];
            // Recipes use a generic Blueprint title with the weapon name as the second key and
            // show the item directly. Other drops use their name key plus a _description key and
            // start as a bag that ShowLootRoutine later opens.
            if (ingredient.DropType == ELootType.Recipe)
            {
                lootUI.SetIngredient("Blueprint", ingredient.NameKey, ingredient.Rarity, ingredient.Icon, ingredient.DropType);
            }
            else
            {
                lootUI.SetIngredient(ingredient.NameKey, ingredient.NameKey+"_description", ingredient.Rarity, ingredient.Icon, ingredient.DropType);
            }
            lootUI.SetAmount(ingredient.Count);
            if (ingredient.DropType != ELootType.Recipe)
                lootUI.ShowBag();
            else
                lootUI.ShowIngredient();

            _lootUIElements.Add(lootUI);
        }
        // The template is hidden only after all clones are made, so every clone is created from it
        // while it is active.
        _lootIconElement.SetActive(false);
        StartCoroutine(ShowCurrenciesRoutine(currentValue, targetValue));
    }
    static int SortByScore(DisplayIngredientData p1, DisplayIngredientData p2)
    {
        return p1.Priority.CompareTo(p2.Priority);
    }

    private IEnumerator ShowCurrenciesRoutine(float currentValue, float targetValue)
    {
        // The bar starts at the in-level value minus what was earned, clamped at 0. A current
        // value of 50 with 30 earned starts at 20, and with 80 earned it starts at 0.
        float previousValue = Mathf.Clamp(currentValue - _allegianceEarned, 0, 999999);
        _allegianceCurrentText.text = previousValue.ToString();
        _allegianceProgressionBar.normalizedValue = (previousValue) / targetValue;

        // Blocked once for the earned counter, whose Release frees the semaphore and ends the wait
        // below.
        Running.Block(this);
        StartCoroutine(CycleTextValueRoutine(_allegianceEarnedText, 0, _allegianceEarned));
        while (!Running.Free)
        {
            yield return null;
        }
        // step makes f reach 1 after about barFillDuration seconds; with a duration of 1, f grows
        // by each frame's deltaTime.
        float step = 1 / barFillDuration;

        if (!_skip)
        {
            yield return new WaitForSeconds(barFillDuration * 0.5f);
        }

        StartCoroutine(CycleTextValueRoutine(_allegianceCurrentText, (int)previousValue, (int)currentValue));
        for (float f = 0; f < 1; f += (Time.deltaTime * step))
        {
            _allegianceProgressionBar.normalizedValue = (Mathf.Lerp(previousValue, currentValue, f)) / targetValue;
            yield return new WaitForEndOfFrame();
            if (_skip)
            {
                // On skip the bar jumps to its final fill before leaving the loop.
                _allegianceProgressionBar.normalizedValue = currentValue / targetValue;
                break;
            }
        }

        if (!_skip)
        {
            yield return new WaitForSeconds(barFillDuration * 0.5f);
        }

        // Blocked twice because two counters each release once, so the wait ends only after both
        // finish.
        Running.Block(this);
        Running.Block(this);
        StartCoroutine(CycleTextValueRoutine(_softCurrencyText, 0, _softCurrencyEarned));
        StartCoroutine(CycleTextValueRoutine(_hardCurrencyText, 0, _hardCurrencyEarned));
        while (!Running.Free)
        {
            yield return null;
        }

        StartCoroutine(ShowLootRoutine());
    }

    private IEnumerator CycleTextValueRoutine(TextMeshProUGUI uiText, int startValue, int targetValue)
    {
        // The text is enlarged to 1.3 while counting and reset to normal size at the end.
        Vector3 textScale = new Vector3(1.3f, 1.3f);
        uiText.transform.localScale = textScale;
      

        // Counts up by one per frame, including targetValue, so counting 0 to 120 takes 121
        // frames. A start above the target shows no numbers. On skip the final value is written at
        // once.
        for (int i = startValue; i <= targetValue; i++)
        {
            uiText.text = i.ToString();
            yield return new WaitForEndOfFrame();
            if (_skip)
            {
                uiText.text = targetValue.ToString();
                break;
            }
        }
        uiText.transform.localScale = Vector3.one;
        Running.Release(this);
    }

    private IEnumerator ShowLootRoutine()
    {
        // Only non-recipe entries are revealed, one every 0.1 seconds. The first reveal waits
        // nothing because currentTime starts at 0, and after a skip all remaining reveals fire in
        // the same frame.
        float interval = 0.1f;
        float currentTime = 0f;
        for (int i = 0; i < _lootUIElements.Count; i++)
        {
            if (_ingredientsEarned[i].DropType != ELootType.Recipe)
            {
                if (!_skip)
                {
                    while (currentTime > 0)
                    {
                        currentTime -= Time.deltaTime;
                        yield return null;
                        if (_skip)
                        {
                            break;
                        }
                    }
                    currentTime = interval;
                }

                _lootUIElements[i].BagToIngredientAnimation();
            }
        }
    }

    public void CancelAnimations()
    {
        // Stops every coroutine of this component, ending the reward animation chain wherever it
        // is.
        StopAllCoroutines();
    }
}
