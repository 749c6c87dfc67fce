/*
 * Caches four configuration assets, each loaded by name from the root of a Resources folder. It
 * uses the same check-null-then-load pattern on static fields, so every caller shares one instance
 * of each.
 */
using UnityEngine;

public static class ConfigurationsCache {
    #region Private Variables
    private static ElementsTable _elementsTable;
    private static AmmoConfiguration _ammoConfiguration;
    private static ElementsInfo _elementsInfo;
    private static LootConfiguration _lootConfiguration;
    #endregion

    #region Public Properties
    public static ElementsTable ElementsTable {
        get {
            if (_elementsTable == null) {
                _elementsTable = Resources.Load<ElementsTable>("ElementsTable");
            }
            return _elementsTable;
        }
    }

    public static AmmoConfiguration AmmoConfiguration {
        get {
            if (_ammoConfiguration == null) {
                // "AmmoConfiguration" matches the default fileName in AmmoConfiguration's
                // CreateAssetMenu. A renamed asset yields null here, and the load is tried again
                // on each later access.
                _ammoConfiguration = Resources.Load<AmmoConfiguration>("AmmoConfiguration");
            }
            return _ammoConfiguration;
        }
    }

    public static ElementsInfo ElementsInfo {
        get {
            if (_elementsInfo == null) {
                _elementsInfo = Resources.Load<ElementsInfo>("ElementsInfo");
            }
            return _elementsInfo;
        }
    }

    public static LootConfiguration LootConfiguration {
        get {
            if (_lootConfiguration == null) {
                _lootConfiguration = Resources.Load<LootConfiguration>("LootConfiguration");
            }
            return _lootConfiguration;
        }
    }
    #endregion
}
