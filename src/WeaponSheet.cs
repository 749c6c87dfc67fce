/*
 * Inspector-edited asset holding one weapon's fixed data, exposed only through getters, with no
 * logic beyond two progression lookups. Growth per trait lives in TraitProgression entries. Both
 * lookups find an entry by trait with a linear search on every call and return 0 when nothing
 * matches. Recipes are split into one craft recipe and separate lists for rank-ups and trait-ups,
 * next to the list of traits that may be upgraded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon's stats and economy; the asset name is its save and lookup key. Looks and shots come
/// from WeaponData.
/// </summary>
[CreateAssetMenu(fileName = "NewWeaponSheet", menuName = "Blitz/Sheets/Weapon Sheet", order = 1)]
public class WeaponSheet : ScriptableObject
{
    /// <summary>
    /// One trait's growth data; if several entries share a trait, both lookups use only the first
    /// one in the list.
    /// </summary>
    [Serializable]
    private class TraitProgression
    {
        public EWeaponTrait Trait;
        public float PerLevel;
        /// <summary>
        /// Indexed by rank: with {1.1, 1.2}, rank 1 gives 1.2, while rank 2 or -1 gives 0.
        /// </summary>
        public List<float> RankMultipliers = new List<float>();
    }

    [Header("Info")]
    [SerializeField] private WeaponData _weaponData;
    [SerializeField] private string _nameTag;
    [SerializeField] private string _descriptionTag;
    [SerializeField] private ERarity _rarity;
    [SerializeField] private EElement _element;
    [SerializeField] private EWeaponType _weaponType;
    [SerializeField] private EAmmoType _ammoType;
    [SerializeField] private EWeaponFireMode _fireMode;
    [SerializeField] private bool _enemyWeapon;
    [SerializeField] private bool _initialWeapon;

    [Header("Crafting")]
    [SerializeField] private int _recipesCountToUnlock = 1;
    [SerializeField] private WeaponRecipe _craftRecipe;
    /// <summary>
    /// RankUpRecipes and TraitUpRecipes hand out these lists typed as IList, so a caller can still
    /// edit the asset's lists in place.
    /// </summary>
    [SerializeField] private List<WeaponRecipe> _rankUpRecipes = new List<WeaponRecipe>();
    [SerializeField] private List<WeaponRecipe> _traitUpRecipes = new List<WeaponRecipe>();
    /// <summary>
    /// UpgradableStats returns this same list, not a copy.
    /// </summary>
    [SerializeField] private List<EWeaponTrait> _upgradableStats = new List<EWeaponTrait>();
    [SerializeField] private List<TraitProgression> _progression = new List<TraitProgression>();

    [Header("Stats")]
    [SerializeField] private float _damage;
    /// <summary>
    /// Range only limits Inspector input; new assets start at 1.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float _accuracy = 1f;
    /// <summary>
    /// Per minute, so 600 means 10 shots a second, one every 0.1 s.
    /// </summary>
    [SerializeField, Tooltip("Shots per minute")] private float _fireRate;
    [SerializeField, Tooltip("Burst shots per minute")] private float _burstFireRate;
    [SerializeField] private float _burstSize;
    /// <summary>
    /// New assets start with one shot and zero multi-shot.
    /// </summary>
    [SerializeField] private float _shotAmount = 1f;
    [SerializeField] private float _multiShot;
    [SerializeField] private float _criticalChance;
    [SerializeField] private float _criticalDamage;
    [SerializeField] private float _precisionDamage;
    [SerializeField] private float _shootingRange;
    [SerializeField] private float _baseTotalAmmo;
    [SerializeField] private float _baseElementalBuff;
    [SerializeField] private float _baseElementalNerf;
    [SerializeField] private float _screenShakeValue;

    public WeaponData WeaponData => _weaponData;
    public string NameTag => _nameTag;
    public string DescriptionTag => _descriptionTag;
    public ERarity Rarity => _rarity;
    public EElement Element => _element;
    public EWeaponType WeaponType => _weaponType;
    public EAmmoType AmmoType => _ammoType;
    public EWeaponFireMode FireMode => _fireMode;
    public bool EnemyWeapon => _enemyWeapon;
    public bool InitialWeapon => _initialWeapon;
    public int RecipesCountToUnlock => _recipesCountToUnlock;
    public WeaponRecipe CraftRecipe => _craftRecipe;
    public IList<WeaponRecipe> RankUpRecipes => _rankUpRecipes;
    public IList<WeaponRecipe> TraitUpRecipes => _traitUpRecipes;
    public List<EWeaponTrait> UpgradableStats => _upgradableStats;

    public float Damage => _damage;
    public float Accuracy => _accuracy;
    public float FireRate => _fireRate;
    public float BurstFireRate => _burstFireRate;
    public float BurstSize => _burstSize;
    public float ShotAmount => _shotAmount;
    public float MultiShot => _multiShot;
    public float CriticalChance => _criticalChance;
    public float CriticalDamage => _criticalDamage;
    public float PrecisionDamage => _precisionDamage;
    public float ShootingRange => _shootingRange;
    public float BaseTotalAmmo => _baseTotalAmmo;
    public float BaseElementalBuff => _baseElementalBuff;
    public float BaseElementalNerf => _baseElementalNerf;
    public float ScreenShakeValue => _screenShakeValue;

    /// <summary>
    /// The multiplier a trait gets on reaching rank + 1; 0 when none is set.
    /// </summary>
    public float GetRankProgressionValue(int rank, EWeaponTrait trait)
    {
        // Find gives null when no entry has this trait.
        var progression = _progression.Find(x => x.Trait == trait);
        // Testing for null first keeps the rank check from reading RankMultipliers of a missing
        // entry.
        if (progression == null || rank < 0 || rank >= progression.RankMultipliers.Count)
        {
            return 0;
        }

        return progression.RankMultipliers[rank];
    }

    /// <summary>
    /// What one upgrade level adds to a trait; 0 when none is set.
    /// </summary>
    public float GetStatProgressionValue(EWeaponTrait trait)
    {
        var progression = _progression.Find(x => x.Trait == trait);
        // A trait without an entry gives 0 instead of throwing.
        return progression == null ? 0 : progression.PerLevel;
    }
}
