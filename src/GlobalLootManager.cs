using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loot picked up during the current run. Allegiance is credited at pickup, so the end screen
/// finds it in the save; the rest goes to the inventory when the run ends.
/// </summary>
public static class GlobalLootManager
{
    private const string DROP_OBJECT_MODEL_PATH = "Prefabs/DropObject";
    private const string WEAPON_STAT_TABLE_PATH = "WeaponStatTable";

    private static List<LootBase> _currentCollectedLoot = new List<LootBase>();
    private static GameObject _dropObjectModel;
    private static WeaponStatTable _weaponStatTable;

    public static List<LootBase> CurrentCollectedLoot => _currentCollectedLoot;

    public static GameObject DropObjectModel
    {
        get
        {
            if (_dropObjectModel == null)
            {
                _dropObjectModel = Resources.Load<GameObject>(DROP_OBJECT_MODEL_PATH);
            }

            return _dropObjectModel;
        }
    }

    public static WeaponStatTable WeaponStatTable
    {
        get
        {
            if (_weaponStatTable == null)
            {
                _weaponStatTable = Resources.Load<WeaponStatTable>(WEAPON_STAT_TABLE_PATH);
            }

            return _weaponStatTable;
        }
    }

    /// <summary>
    /// A level begins with an empty bag.
    /// </summary>
    public static void Initialize()
    {
        ClearLoot();
    }

    public static void ClearLoot()
    {
        _currentCollectedLoot.Clear();
    }

    public static void GetItem(LootBase loot)
    {
        _currentCollectedLoot.Add(loot);
        if (IsAllegiance(loot))
        {
            loot.AddToInventory();
        }
    }

    /// <summary>
    /// Moves the run's loot into the inventory, skipping the allegiance already credited, and
    /// saves.
    /// </summary>
    public static void OperateCurrentLoot()
    {
        foreach (LootBase loot in _currentCollectedLoot)
        {
            if (!IsAllegiance(loot))
            {
                loot.AddToInventory();
            }
        }

        ClearLoot();
        GlobalStatsManager.SaveGame();
    }

    private static bool IsAllegiance(LootBase loot)
    {
        return loot is LootCurrency currency && currency.CurrencyType == ECurrencyType.Allegiance;
    }
}
