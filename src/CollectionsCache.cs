/*
 * Gives global, lazily loaded access to nine data collections stored as assets under a Resources
 * folder. Each property checks its static field, loads the asset from a fixed path with
 * Resources.Load on first access, and returns the cached reference after that. Because the fields
 * are static, every caller shares the same instances. The paths must match the asset names
 * exactly.
 */
using UnityEngine;

public static class CollectionsCache {
    #region Private Variables
    /// <summary>
    /// Each field starts null and is filled only by its own property the first time that property
    /// is read.
    /// </summary>
    private static WeaponSheetCollection _weaponSheetCollection;
    private static IngredientSheetCollection _ingredientSheetCollection;
    private static WeaponDataCollection _weaponDataCollection;
    private static WeaponRecipeCollection _weaponRecipeCollection;
    private static CurrencySheetCollection _currencySheetCollection;
    private static StaticLootDataCollection _staticLootDataCollection;
    private static StageDataCollection _stageDataCollecton;
    private static AreaDataCollection _areaDataCollecton;
    private static CharacterSheetCollection _characterSheetCollection;
    #endregion

    #region Public Properties
    public static WeaponSheetCollection WeaponSheetCollection {
        get {
            // Unity's overloaded == also treats a destroyed or unloaded asset as null, so such an
            // asset is loaded again. A missing asset makes Resources.Load return null, and the
            // load is tried again on every access.
            if (_weaponSheetCollection == null) {
                // The path is relative to a Resources folder and has no file extension. The
                // brackets and spaces are part of the asset name.
                _weaponSheetCollection = Resources.Load<WeaponSheetCollection>("Collections/[Collection] WeaponSheets");
            }
            return _weaponSheetCollection;
        }
    }

    public static IngredientSheetCollection IngredientSheetCollection {
        get {
            if (_ingredientSheetCollection == null) {
                _ingredientSheetCollection = Resources.Load<IngredientSheetCollection>("Collections/[Collection] IngredientSheets");
            }
            return _ingredientSheetCollection;
        }
    }

    public static WeaponDataCollection WeaponDataCollection {
        get {
            if (_weaponDataCollection == null) {
                _weaponDataCollection = Resources.Load<WeaponDataCollection>("Collections/[Collection] WeaponDatas");
            }
            return _weaponDataCollection;
        }
    }

    public static WeaponRecipeCollection WeaponRecipeCollection {
        get {
            if (_weaponRecipeCollection == null) {
                _weaponRecipeCollection = Resources.Load<WeaponRecipeCollection>("Collections/[Collection] WeaponRecipes");
            }
            return _weaponRecipeCollection;
        }
    }

    public static CurrencySheetCollection CurrencySheetCollection {
        get {
            if (_currencySheetCollection == null) {
                _currencySheetCollection = Resources.Load<CurrencySheetCollection>("Collections/[Collection] CurrencySheets");
            }
            return _currencySheetCollection;
        }
    }

    public static StaticLootDataCollection StaticLootDataCollection {
        get {
            if (_staticLootDataCollection == null) {
                _staticLootDataCollection = Resources.Load<StaticLootDataCollection>("Collections/[Collection] StaticLoot");
            }
            return _staticLootDataCollection;
        }
    }

    public static StageDataCollection StageDataCollecton {
        get {
            if (_stageDataCollecton == null) {
                _stageDataCollecton = Resources.Load<StageDataCollection>("Collections/[Collection] StagesData");
            }
            return _stageDataCollecton;
        }
    }

    public static AreaDataCollection AreaDataCollecton {
        get {
            if (_areaDataCollecton == null) {
                // The path matches the default fileName in AreaDataCollection's CreateAssetMenu.
                // An asset renamed away from that name loads as null.
                _areaDataCollecton = Resources.Load<AreaDataCollection>("Collections/[Collection] AreasData");
            }
            return _areaDataCollecton;
        }
    }

    public static CharacterSheetCollection CharacterSheetCollection {
        get {
            if (_characterSheetCollection == null) {
                // The path ends in the singular "CharacterSheet", matching the default fileName in
                // CharacterSheetCollection's CreateAssetMenu rather than the plural pattern of the
                // other paths.
                _characterSheetCollection = Resources.Load<CharacterSheetCollection>("Collections/[Collection] CharacterSheet");
            }
            return _characterSheetCollection;
        }
    }
    #endregion
}
