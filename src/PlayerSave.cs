/*
 * Stores the player's persistent progress as a serializable object for Unity's JsonUtility: unlock
 * flags, currencies, materials, runtime weapons, loadout and settings. The constructor builds a
 * fresh save whose lists are sized and ordered by the CollectionsCache collections, so list
 * positions match collection indices. Currency changes fire OnCurrencyChange, and OnLoad forwards
 * the post-load step to each runtime weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerSave
{
    [SerializeField] private List<int> _tutorials = new List<int>();
    public List<RuntimeWeapon> RuntimeWeapons => _runtimeWeapons;
    [SerializeField] private List<RuntimeWeapon> _runtimeWeapons = new List<RuntimeWeapon>();
    public List<IngredientValue> Materials => _materials;
    [SerializeField] private List<IngredientValue> _materials = new List<IngredientValue>();
    public List<bool> StagesUnlocked => _stagesUnlocked;
    [SerializeField] private List<bool> _stagesUnlocked = new List<bool>();
    [SerializeField] private List<int> _currencies = new List<int>();
    [SerializeField] private List<WeaponSheet> _loadout = new List<WeaponSheet>();
    [SerializeField] private List<bool> _areasUnlocked = new List<bool>();
    public List<int> Tutorials => _tutorials;
    public List<bool> AreasUnlocked => _areasUnlocked;
    [SerializeField] private List<bool> _charactersUnlocked = new List<bool>();
    public List<bool> CharactersUnlocked => _charactersUnlocked;
    public List<WeaponSheet> Loadout => _loadout;
    [SerializeField] private string _selectedCultureName = "en";
    public string SelectedCultureName => _selectedCultureName;
    [SerializeField] private EJoystickType _selectedJoystickType;
    public EJoystickType SelectedJoystickType => _selectedJoystickType;
    [SerializeField] private float _musicVolume = 1;
    public float MusicVolume { get => _musicVolume; set => _musicVolume = value; }
    [SerializeField] private float _sfxVolume = 1;
    public float SfxVolume { get => _sfxVolume; set => _sfxVolume = value; }
    [SerializeField] private int _selectedCharacter;
    public int SelectedCharacter => _selectedCharacter;

    public void SelectCharacter(int index)
    {
        _selectedCharacter = index;
    }

    public void SetJoystickType(EJoystickType type)
    {
        _selectedJoystickType = type;
    }

    /// <summary>
    /// GlobalStatsManager attaches its power-level recalculation here after each load.
    /// </summary>
    public UnityEventVoid OnCurrencyChange = new UnityEventVoid();

    public PlayerSave()
    {
        Debug.Log("Creating new save data...");
        // Four character slots are created, and only the first starts unlocked.
        for (int i = 0; i < 4; i++)
        {
            _charactersUnlocked.Add(false);
        }
        _charactersUnlocked[0] = true;

        // Four area slots are created. The StartUnlocked loop below indexes them by area position,
        // so the area collection must hold at most four entries.
        for (int i = 0; i < 4; i++)
        {
            _areasUnlocked.Add(false);
        }

        // Three currency slots are indexed by the integer value of ECurrencyType, so the currency
        // values used must fall in 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            _currencies.Add(0);
        }

        for (int i = 0; i < CollectionsCache.AreaDataCollecton.AreasData.Count; i++)
        {
            if (CollectionsCache.AreaDataCollecton.AreasData[i].StartUnlocked)
                _areasUnlocked[i] = true;
        }

        // One flag per stage in collection order gives the flat area * 11 + stage addressing that
        // GlobalStatsManager relies on.
        for (int i = 0; i < CollectionsCache.StageDataCollecton.StagesData.Count; i++)
        {
            if (CollectionsCache.StageDataCollecton.StagesData[i].UnlockedFromStart)
                _stagesUnlocked.Add(true);
            else
                _stagesUnlocked.Add(false);
        }

        // Every ingredient gets an entry with Amount 0, so id-based lookups find a slot for each
        // known ingredient.
        for (int i = 0; i < CollectionsCache.IngredientSheetCollection.Ingredients.Count; i++)
        {
            IngredientValue newIngredient = new IngredientValue()
            {
                Ingredient = CollectionsCache.IngredientSheetCollection.Ingredients[i],
                Amount = 0
            };

            _materials.Add(newIngredient);
        }

        SetInitialWeapons();
    }

    private void SetInitialWeapons()
    {
        List<WeaponSheet> sheets = CollectionsCache.WeaponSheetCollection.Weapons;

        for (int i = 0; i < sheets.Count; i++)
        {
            // Enemy weapons get no RuntimeWeapon. Every other sheet gets one, constructed with
            // false.
            if (sheets[i].EnemyWeapon)
            {
                continue;
            }

            RuntimeWeapon newRuntimeWeapon = new RuntimeWeapon(sheets[i], false);

            _runtimeWeapons.Add(newRuntimeWeapon);
        }

        // The loadout is filled with nulls up to loadoutSize so SetEquipment can index any slot.
        // This has to happen before initial weapons are equipped.
        for (int i = 0; i < BlitzConstants.loadoutSize; i++)
        {
            _loadout.Add(null);
        }

        //Set initial weapon and craft it
        for (int i = 0; i < _runtimeWeapons.Count; i++)
        {
            if (_runtimeWeapons[i].Sheet.InitialWeapon)
            {
                // The slot is the integer value of the weapon's WeaponType, so that value must be
                // below loadoutSize.
                SetEquipment((int)_runtimeWeapons[i].Sheet.WeaponType, _runtimeWeapons[i].Sheet);
                _runtimeWeapons[i].Craft();
            }
        }
    }

    public void OnLoad()
    {
        foreach (RuntimeWeapon runtimeWeapon in _runtimeWeapons)
        {
            runtimeWeapon.OnLoad();
        }
    }

    public int GetCurrencyValue(ECurrencyType currency)
    {
        return _currencies[(int)currency];
    }

    /// <summary>
    /// Add, Remove and Set each change the slot first and then invoke OnCurrencyChange, so
    /// listeners see the new value.
    /// </summary>
    public void AddCurrency(ECurrencyType currency, int value)
    {
        _currencies[(int)currency] += value;
        OnCurrencyChange.Invoke();
    }

    public void RemoveCurrency(ECurrencyType currency, int value)
    {
        _currencies[(int)currency] -= value;
        OnCurrencyChange.Invoke();
    }

    public void SetCurrency(ECurrencyType currency, int value)
    {
        _currencies[(int)currency] = value;
        OnCurrencyChange.Invoke();
    }

    public WeaponSheet GetEquipment(int slot)
    {
        return _loadout[slot];
    }

    public void SetEquipment(int slot, WeaponSheet weapon)
    {
        _loadout[slot] = weapon;
    }
}
