/*
 * Holds the player's save, the selected area, stage and patrol, and the derived power level as
 * static state shared across the game. It also provides helpers for stage and area unlocks,
 * crafting materials, weapons, currencies and allegiance ranks. The static constructor runs on
 * first access: it ensures a SaveOnQuit object exists, loads balance and collection assets, seeds
 * Random, and then creates fresh save data or reads the save file. Stages are addressed by a flat
 * index of area * 11 + stage. The power level is recomputed whenever the save's currencies change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using K10;

public static class GlobalStatsManager
{
    /// <summary>
    /// Compared against the "Version" PlayerPrefs key at startup. A mismatch wipes all PlayerPrefs
    /// and writes a new save.
    /// </summary>
    private static int BUILD_VERSION = 12;
    private static readonly string SAVE_PATH = Application.persistentDataPath + "/ppd.rhr";
    private static IntState _powerLevel = new IntState(0);

    private static PlayerSave _playerSave;
    private static GlobalCollections _globalCollections;
    private static PowerLevelBalance _powerLevelBalance;
    private static int _selectedAreaIndex;
    private static PlayerRuntimeStats _playerRuntimeStats;

    public static List<StageData> AllStages => CollectionsCache.StageDataCollecton.StagesData;
    public static List<AreaData> AllAreas => CollectionsCache.AreaDataCollecton.AreasData;
    public static List<CharacterSheet> AllCharacters => CollectionsCache.CharacterSheetCollection.Characters;
    /// <summary>
    /// Indexes the character list with the index stored in the save.
    /// </summary>
    public static CharacterSheet SelectedCharacter => AllCharacters[PlayerSave.SelectedCharacter];

    private static StageData _selectedStage;
    public static StageData SelectedStage { get => _selectedStage; set => _selectedStage = value; }

    public static AreaData SelectedArea => AllAreas[_selectedAreaIndex];
    private static PatrolData _selectedPatrol;
    public static PatrolData SelectedPatrol { get => _selectedPatrol; set => _selectedPatrol = value; }

    public static IntState PowerLevel => _powerLevel;
    public static bool IsWeakerThanLevel => _powerLevel.Value < SelectedStage.EnemyPowerLevel;
    /// <summary>
    /// The player's power is floored at 1 and the enemy's at 0.1. Player power 0 against enemy 20
    /// gives 1 / 20 = 0.05. Against enemy 0 it gives 1 / 0.1 = 10. TakeDamagePowerRelation is the
    /// reciprocal.
    /// </summary>
    public static float DamagePowerRelation => Mathf.Max(0.1f, Math.Max((float)_powerLevel.Value, 1f)) / Mathf.Max(0.1f, (float)SelectedStage.EnemyPowerLevel);
    public static float TakeDamagePowerRelation => Mathf.Max(0.1f, (float)SelectedStage.EnemyPowerLevel) / Mathf.Max(0.1f, Math.Max((float)_powerLevel.Value, 1f));
    public static GlobalCollections GlobalCollections => _globalCollections;

    public static PlayerRuntimeStats PlayerStats
    {
        get
        {
            // The static constructor already creates an instance, so this lazy creation only
            // matters if the field is later cleared.
            if (_playerRuntimeStats == null)
                _playerRuntimeStats = new PlayerRuntimeStats();
            return _playerRuntimeStats;
        }
    }

    public static PlayerSave PlayerSave => _playerSave;

    public static void SelectArea(int index)
    {
        _selectedAreaIndex = index;
    }

    public static PatrolData GetCurrentPatrolData()
    {
        return GlobalCollections.PatrolDatas[_selectedAreaIndex];
    }

    public static StageData GetLevelFromCurrentArea(int stageIndex)
    {
        // Each area spans 11 consecutive stage slots, with slot 10 used for the boss. Area 2,
        // stage 3 gives id 25.
        int id = _selectedAreaIndex * 11 + stageIndex;
        return AllStages[id];
    }

    public static bool GetLevelCompleteFromCurrentArea(int stageIndex)
    {
        int id = _selectedAreaIndex * 11 + stageIndex;
        // A stage counts as complete when the next flat slot is unlocked, so id 25 checks
        // StagesUnlocked[26]. The bounds check makes the last slot report false.
        return id + 1 < _playerSave.StagesUnlocked.Count && _playerSave.StagesUnlocked[(id + 1)];
    }

    public static bool GetLevelUnlockFromCurrentArea(int stageIndex)
    {
        int id = _selectedAreaIndex * 11 + stageIndex;
        // Rank must reach the requirement minus one. A requirement of 3 needs rank 2 or more, and
        // the saved unlock flag must also be set.
        if (RebelRank() < AllStages[id].AllegianceLevelToUnlock - 1)
            return false;
        return _playerSave.StagesUnlocked[id];
    }

    public static bool GetLevelRebelRankUnlock(int stageIndex)
    {
        int id = _selectedAreaIndex * 11 + stageIndex;
        return RebelRank() >= AllStages[id].AllegianceLevelToUnlock - 1;
    }

    public static bool GetBossLevelUnlockFromCurrentArea()
    {
        return GetLevelUnlockFromCurrentArea(10);
    }

    public static bool GetLevelUnlockState(int area, int level)
    {
        int id = area * 11 + level;
        return _playerSave.StagesUnlocked[id];
    }


    static GlobalStatsManager()
    {
        if (UnityEngine.Object.FindObjectOfType<SaveOnQuit>() == null)
            new GameObject().AddComponent<SaveOnQuit>();

        OnChangeRebelOrCurrencies = new UnityEventVoid();
        _powerLevelBalance = Resources.Load<PowerLevelBalance>("PowerLevelBalance");
        // The seed is seconds since midnight, from 0 to 86399. Launches at the same time of day
        // get the same random sequence.
        UnityEngine.Random.InitState(DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second);

        _playerRuntimeStats = new PlayerRuntimeStats();
        _globalCollections = Resources.Load<GlobalCollections>("Collections/GlobalCollection");
        // Defaults the selection to the first stage so SelectedStage-based properties have a value
        // before any stage is chosen.
        _selectedStage = CollectionsCache.StageDataCollecton.StagesData[0];

        // A missing or different version always resets. Otherwise the HaveSave key decides whether
        // a file is expected to exist.
        if (!PlayerPrefs.HasKey("Version") || PlayerPrefs.GetInt("Version") != BUILD_VERSION)
        {
            GenerateNewSaveData();
        }
        else
        {
            if (PlayerPrefs.HasKey("HaveSave"))
                LoadFromPrefs();
            else
                GenerateNewSaveData();
        }
    }

    #region Storage

    public static int GetLastClearedStage()
    {
        // Returns the index of the first locked stage, or the count when every stage is unlocked.
        // For [true, true, false, false] it returns 2.
        for (int i = 0; i < _playerSave.StagesUnlocked.Count; i++)
        {
            if (!_playerSave.StagesUnlocked[i])
            {
                return i;
            }
        }

        return _playerSave.StagesUnlocked.Count;
    }

    public static int GetAnalyticsCurrentLevelId()
    {
        // Patrol mode reports the area index. Every other mode reports the stage index.
        return SelectedStage.GameMode == EGameMode.patrols ? GetCurrentAreaId() : GetCurrentStageId();
    }

    public static int GetCurrentAreaId()
    {
        for (int i = 0; i < AllAreas.Count; i++)
        {
            if (AllAreas[i] == SelectedArea)
            {
                return i;
            }
        }

        // A selection missing from the list also yields 0, the same as the first area.
        return 0;
    }

    public static int GetCurrentStageId()
    {
        for (int i = 0; i < AllStages.Count; i++)
        {
            if (AllStages[i] == SelectedStage)
            {
                return i;
            }
        }

        return 0;
    }

    public static void GenerateNewSaveData()
    {
        // DeleteAll also removes HaveSave, which SaveGame restores below.
        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetInt("Version", BUILD_VERSION);
        PlayerPrefs.Save();

        _playerSave = new PlayerSave();
        SaveGame();
        // Reading the file straight back replaces the in-memory save with the deserialized copy.
        // That copy then goes through the same listener hookup and power recalculation as a normal
        // load.
        LoadFromPrefs();
    }

    public static void SaveGame()
    {
        // The save is written as pretty-printed JSON. HaveSave then tells the next startup that a
        // file exists.
        FileAdapter.SaveHasUTF8(SAVE_PATH, JsonUtility.ToJson(_playerSave, true));

        PlayerPrefs.SetInt("HaveSave", 1);
        PlayerPrefs.Save();
    }

    public static int GetWeaponUpAllegiance(ERarity rarity, EWeaponOperation operation)
    {
        return _powerLevelBalance.GetWeaponUpAllegiance(rarity, operation);
    }

    public static int WeaponUpAllegiance(ERarity rarity, EWeaponOperation operation)
    {
        int value = _powerLevelBalance.GetWeaponUpAllegiance(rarity, operation);

        // Adding Allegiance triggers OnCurrencyChange, and through it CalculatePowerLevel. Unlike
        // ReceiveCurrency, this path does not invoke OnChangeRebelOrCurrencies.
        PlayerSave.AddCurrency(ECurrencyType.Allegiance, value);

        return value;
    }


    public static UnityEventVoid OnChangeRebelOrCurrencies;

    public static void CalculatePowerLevel()
    {
        // The chain runs from the Allegiance currency amount to an allegiance level and then,
        // through the balance asset, to a power level.
        _powerLevel.Value = _powerLevelBalance.GetPowerLevel(GetAllegianceLevel(PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance)));
    }

    private static void LoadFromPrefs()
    {
        // The deserialized object is a new instance, so the power-level listener must be attached
        // to it here on every load.
        _playerSave = JsonUtility.FromJson<PlayerSave>(FileAdapter.ReadHasUTF8(SAVE_PATH));
        _playerSave.OnLoad();
        _playerSave.OnCurrencyChange.AddListener(CalculatePowerLevel);

        CalculatePowerLevel();
        OnChangeRebelOrCurrencies.Invoke();
    }

    #endregion

    #region Weapons

    public static RuntimeWeapon GetWeapon(WeaponSheet sheet)
    {
        if (sheet == null)
            return null;

        RuntimeWeapon selectedWeapon = null;
        
        foreach (RuntimeWeapon runtimeWeapon in _playerSave.RuntimeWeapons)
        {
            // Matches by asset name and takes the first hit. If none matches, it logs an error and
            // returns null.
            if (runtimeWeapon.Sheet.name == sheet.name)
            {
                selectedWeapon = runtimeWeapon;
                break;
            }
        }

        if (selectedWeapon == null)
        {
            Debug.LogError("Weapon " + sheet.name + " does not exist");
        }

        return selectedWeapon;
    }

    public static RuntimeWeapon GetWeapon(string nameId)
    {
        RuntimeWeapon selectedWeapon = null;
        foreach (RuntimeWeapon runtimeWeapon in _playerSave.RuntimeWeapons)
        {
            if (runtimeWeapon.Sheet.name == nameId)
            {
                selectedWeapon = runtimeWeapon;
                break;
            }
        }

        if (selectedWeapon == null)
        {
            Debug.LogError("Weapon " + nameId + " does not exist");
        }

        return selectedWeapon;
    }
    #endregion

    #region Crafting

    public static bool HasEnoughMaterials(int materialID, int amount)
    {
        // Matches on ingredient Id, while the overload below compares sheet references.
        var ingredientValue = _playerSave.Materials.Find(x => x.Ingredient.Id == materialID);
        return ingredientValue.Amount >= amount;
    }

    public static bool HasEnoughMaterials(IngredientValue ingredientAmount)
    {
        foreach (IngredientValue ingredient in _playerSave.Materials)
        {
            // Returns at the first matching entry. An ingredient absent from the list reports
            // false.
            if (ingredient.Ingredient == ingredientAmount.Ingredient)
                return ingredient.Amount >= ingredientAmount.Amount;
        }

        return false;
    }

    public static int GetIngredientAmount(IngredientSheet ingredient)
    {
        foreach (IngredientValue ingredientValue in _playerSave.Materials)
        {
            if (ingredientValue.Ingredient == ingredient)
                return ingredientValue.Amount;
        }

        return 0;
    }

    public static void ConsumeIngredient(int ingredientID, int amount)
    {
        // FindIndex returns -1 for an unknown Id, and indexing with -1 throws
        // ArgumentOutOfRangeException.
        var index = _playerSave.Materials.FindIndex(x => x.Ingredient.Id == ingredientID);
        IngredientValue ingredientValue = _playerSave.Materials[index];
        ingredientValue.Amount -= amount;

        // Storing the modified copy back at the same index keeps the change in the list even when
        // the element is a value type.
        _playerSave.Materials[index] = ingredientValue;
    }

    public static void ReceiveIngredient(int ingredientID, int amount)
    {
        var index = _playerSave.Materials.FindIndex(x => x.Ingredient.Id == ingredientID);
        IngredientValue ingredientValue = _playerSave.Materials[index];
        ingredientValue.Amount += amount;

        _playerSave.Materials[index] = ingredientValue;
    }

    public static void ReceiveIngredient(IngredientValue ingredientAmount)
    {
        var index = _playerSave.Materials.FindIndex(x => x.Ingredient.Id == ingredientAmount.Ingredient.Id);
        IngredientValue ingredientValue = _playerSave.Materials[index];
        ingredientValue.Amount += ingredientAmount.Amount;

        _playerSave.Materials[index] = ingredientValue;
    }

    public static void ReceiveWeaponRecipe(WeaponSheet weapon, int value)
    {
        var index = 0;
        for (int i = 0; i < _playerSave.RuntimeWeapons.Count; i++)
        {
            // Weapons are matched by sheet reference here, not by name as in GetWeapon.
            if (_playerSave.RuntimeWeapons[i].Sheet == weapon)
            {
                index = i;
                break;
            }
        }
        
        RuntimeWeapon runtimeWeapon = _playerSave.RuntimeWeapons[index];
        runtimeWeapon.AddRecipes(value);
        Debug.Log(weapon.name + " got [" + value + "] [" + runtimeWeapon.RecipeCount + "/" + weapon.RecipesCountToUnlock + "]");
    }

    public static bool CanBeCrafted(WeaponRecipe recipe)
    {
        if (recipe == null)
            return false;

        return CanBeCrafted(recipe.IngredientsCost, recipe.SoftCurrencyCost);
    }

    /// <summary>
    /// Every ingredient is checked first and then the soft currency. An empty ingredient list with
    /// a cost of 0 passes whenever the balance is non-negative.
    /// </summary>
    public static bool CanBeCrafted(List<IngredientValue> recipe, int softCurrencyCost)
    {
        for (int i = 0; i < recipe.Count; i++)
        {
            if (!HasEnoughMaterials(recipe[i]))
            {
                return false;
            }
        }

        if (!HasEnoughCurrency(ECurrencyType.SoftCurrency, softCurrencyCost))
        {
            return false;
        }

        return true;
    }

    #endregion

    #region Currency

    public static bool HasEnoughCurrency(ECurrencyType currencyType, int amount)
    {
        return PlayerSave.GetCurrencyValue(currencyType) >= amount;
    }

    public static void ConsumeCurrency(ECurrencyType currencyType, int amount)
    {
        PlayerSave.RemoveCurrency(currencyType, amount);
        // The event fires after the change. The power level is recomputed separately through the
        // save's OnCurrencyChange.
        OnChangeRebelOrCurrencies.Invoke();
    }

    public static void ReceiveCurrency(ECurrencyType currencyType, int amount)
    {
        PlayerSave.AddCurrency(currencyType, amount);
        OnChangeRebelOrCurrencies.Invoke();
    }

    #endregion

    public static int RebelRank()
    {
        return GetAllegianceLevel(PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance));
    }

    public static int GetAllegianceLevel(int allegianceAmount)
    {
        // Scans from the highest level down and returns the first level whose cumulative
        // requirement is met. Index 0 is never tested, so any amount below entry 1 gives 0. With
        // sums [0, 100, 250] and an amount of 180, level 2 fails and level 1 is returned.
        for (int i = _powerLevelBalance.AllegianceLevelReqSum.Count - 1; i > 0; i--)
        {
            if (allegianceAmount >= _powerLevelBalance.AllegianceLevelReqSum[i])
                return i;
        }
        return 0;
    }

    #region Balance

    public static int GetBasePowerLevel(int allegianceLevel)
    {
        return _powerLevelBalance.GetPowerLevel(allegianceLevel);
    }

    public static int GetTotalAllegianceAtLevel(int allegianceLevel)
    {
        return _powerLevelBalance.AllegianceLevelReqSum[allegianceLevel];
    }

    public static int GetAllegianceNeededToLevelUp(int allegianceLevel)
    {
        return _powerLevelBalance.AllegianceLevelRequirement[allegianceLevel];
    }
    #endregion

    #region Areas

    public static bool GetAreaUnlocked(int areaID)
    {
        var area = AllAreas.Find(x => x.AreaID == areaID);
        // Finds the area by AreaID, then uses its list position to index the unlock flags. An
        // unknown AreaID reports false.
        return area != null && _playerSave.AreasUnlocked[AllAreas.IndexOf(area)];
    }

    public static void UnlockArea(int areaID)
    {
        // An unknown AreaID makes FindIndex return -1, and the indexer then throws.
        _playerSave.AreasUnlocked[AllAreas.FindIndex(x => x.AreaID == areaID)] = true;
    }

    public static int GetAreaId(StageData stage)
    {
        // Returns the first area whose stage list contains the stage, or -1 when none does.
        var area = AllAreas.Find(x => x.Stages.Contains(stage));
        if (area != null)
            return area.AreaID;

        return -1;
    }

    public static void UnlockNextArea()
    {
        // "Next" means the next position in the area list, not the next AreaID value.
        if (_selectedAreaIndex + 1 < AllAreas.Count)
            UnlockArea(AllAreas[_selectedAreaIndex + 1].AreaID);
    }

    #endregion

    #region Characters

    public static bool GetCharacterUnlocked(int id)
    {
        return _playerSave.CharactersUnlocked[id];
    }

    public static void UpdateSelectedCharacter(int index)
    {
        PlayerSave.SelectCharacter(index);
    }

    #endregion

    public static void UnlockStages(int level)
    {
        // Unlocks the first min(level, stage count) slots. Level 5 unlocks indices 0 to 4.
        for (int i = 0; i < Math.Min(level, AllStages.Count); i++)
        {
            _playerSave.StagesUnlocked[i] = true;
        }
    }

    public static void LevelCompleted()
    {
        // Unlocks the slot after the selected stage, which is what GetLevelCompleteFromCurrentArea
        // reads. The save runs even if the selected stage is not in the list.
        for (int i = 0; i < AllStages.Count; i++)
        {
            if (_selectedStage == AllStages[i])
            {
                if (i + 1 < _playerSave.StagesUnlocked.Count)
                    _playerSave.StagesUnlocked[i + 1] = true;
                break;
            }
        }

        SaveGame();
    }
}
