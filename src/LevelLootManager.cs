/*
 * Holds the current level's loot data and builds loot lists for drops. Initialize must run first:
 * it caches the player's stats and weapons controllers, copies the selected stage's static
 * ingredients and three currency amounts, and clears the global loot. GetAmmoAndMedkitToDrop rolls
 * ammo for each equipped slot and a medkit, based on how much ammo and health the player is
 * missing. GetBossStageDrop gives fixed ammo for every loadout slot plus one medkit. LevelManager
 * adds up the level's enemy and chest totals through the two counter properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLootManager : MonoBehaviour
{
    #region SCENE REFERENCES
    [Header("Objects in Scene")]
    [SerializeField] private GameObject _player;

    StaticLootElement _levelStaticLoot;
    #endregion SCENE REFERENCES

    #region INTERNAL REFERENCESS
    LevelManager _levelManager;
    StatsController _playerStatsController;
    WeaponsController _playerWeaponsController;
    #endregion INTERNAL REFERENCES

    #region STATIC LOOTS
    List<DropIngredientData> _staticLoot = new List<DropIngredientData>();
    /// <summary>
    /// The slot order is 0 soft currency, 1 hard currency and 2 allegiance, as filled in
    /// Initialize.
    /// </summary>
    int[] _staticCurrencies = new int[3];
    #endregion STATIC LOOTS

    #region DYNAMIC WEAPONS
    List<DropIngredientData> _dynamicIngredient = new List<DropIngredientData>();
    int[] _dynamicCurrencies = new int[3];

    string _dynamicWeaponName;
    #endregion DYNAMIC WEAPONS

    #region PROPERTIES
    public int LevelTotalEnemies { get => _levelTotalEnemies; set => _levelTotalEnemies = value; }
    public int LevelTotalChests { get => _levelTotalChests; set => _levelTotalChests = value; }
    public GameObject Player => _player;


    #endregion PROPERTIES

    private int _levelTotalEnemies;
    private int _levelTotalChests;
    private int _dropsCalculated;


    #region UNITY METHODS
        /// <summary>
        /// LevelManager.Initialize calls this before it counts the sections. It reads
        /// GlobalStatsManager.SelectedStage, so a stage must already be selected.
        /// </summary>
        public void Initialize(GameObject player)
        {
            _player = player;
            _levelStaticLoot = GlobalStatsManager.SelectedStage.StaticLoot;
            _playerStatsController = _player.GetComponent<StatsController>();
            _playerWeaponsController = _player.GetComponent<WeaponsController>();

            _levelManager = GetComponent<LevelManager>();

            if (_levelStaticLoot != null)
            {
                // Builds a separate list from the stage's ingredients, so adding or removing
                // entries in _staticLoot leaves the stage's own collection unchanged.
                DropIngredientData[] temp = new DropIngredientData[_levelStaticLoot.Ingredients.Count];

                _levelStaticLoot.Ingredients.CopyTo(temp);

                _staticLoot = new List<DropIngredientData>(temp);

                _staticCurrencies[0] = _levelStaticLoot.SoftCurrency;
                _staticCurrencies[1] = _levelStaticLoot.HardCurrency;
                _staticCurrencies[2] = _levelStaticLoot.Allegiance;
            }
            GlobalLootManager.ClearLoot();
        }
    #endregion UNITY METHODS

    #region PUBLIC METHODS
    public List<LootBase> GetLevelLootsToDrop()
    {
        List<LootBase> toReturn = new List<LootBase>();

        return toReturn;
    }

    public List<LootBase> GetEntityStaticLootsToDrop(string staticLootID)
    {
        List<LootBase> toReturn = new List<LootBase>();


        return toReturn;
    }

    public List<LootBase> GetEntityDynamicLootsToDrop(string dynamicDropID)
    {
        List<LootBase> toReturn = new List<LootBase>();



        return toReturn;
    }

    public List<LootBase> GetAmmoAndMedkitToDrop()
    {
        List<LootBase> lootsToReturn = new List<LootBase>();

        // Walks the ammo slots by index, so EquipedWeapons needs at least as many entries as
        // CurrentAmmo. Empty slots are skipped.
        for(int i = 0; i < GlobalStatsManager.PlayerStats.CurrentAmmo.Length; i++)
        {
            if(_playerWeaponsController.EquipedWeapons[i] != null)
            {
                // The drop chance is the fraction of ammo missing. Example: with 30 of 120 rounds,
                // 1 - 30/120 = 0.75, so ammo drops about three times in four. A full stock gives a
                // chance of 0.
                float ammoDropChance = 1 - ((float)GlobalStatsManager.PlayerStats.CurrentAmmo[i] / GlobalStatsManager.PlayerStats.MaxAmmo[i]);

                if (Random.value <= ammoDropChance)
                {
                    LootAmmo toAdd = new LootAmmo(_playerWeaponsController.EquipedWeapons[i].Sheet.AmmoType, BlitzConstants.ammoDropAmount);

                    lootsToReturn.Add(toAdd);
                }
            }
        }        

        // The medkit chance is a fifth of the missing health fraction. Example: a HealthPercentage
        // of 0.4 gives (1 - 0.4) / 5 = 0.12. At full health the chance is 0, and the strict < test
        // never passes.
        float medkitDropChance = (1 - _playerStatsController.HealthPercentage) / 5;

        if(Random.value < medkitDropChance)
        {
            LootMedkit toAdd = new LootMedkit();

            lootsToReturn.Add(toAdd);
        }

        return lootsToReturn;
    }

    public List<LootBase> GetBossStageDrop()
    {
        List<LootBase> toReturn = new List<LootBase>();

        // There is no null check here, so every slot up to loadoutSize must hold an equipped
        // weapon.
        for(int i = 0; i < BlitzConstants.loadoutSize; i ++)
        {
            LootAmmo toAdd = new LootAmmo(_playerWeaponsController.EquipedWeapons[i].Sheet.AmmoType, BlitzConstants.ammoDropAmount);
            toReturn.Add(toAdd);
        }

        LootMedkit medkit = new LootMedkit();
        toReturn.Add(medkit);

        return toReturn;
    }

    #endregion PUBLIC METHODS

}
