/*
 * Groups the character sheets for one set of enemies, together with string lists headed as static
 * and dynamic loot overrides.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "[EnemySet] newEnemySet", menuName = "Blitz/Enemies/Set", order = 1)]
public class EnemySet : ScriptableObject {
    #region Private Properties
    [SerializeField, Header("Loot Overrides")]
    private List<string> _staticLootOverride = null;

    [SerializeField]
    private List<string> _dynamicLootOverride = null;

    [SerializeField, Header("Enemy Prefabs")]
    private List<CharacterSheet> _enemyList = new List<CharacterSheet>();
    #endregion

    #region Public Properties
    public List<string> StaticLootOverride {
        get {
            return _staticLootOverride;
        }
        set {
            _staticLootOverride = value;
        }
    }

    public List<string> DynamicLootOverride {
        get {
            return _dynamicLootOverride;
        }
        set {
            _dynamicLootOverride = value;
        }
    }

    /// <summary>
    /// EnemyList has no setter, but it returns the serialized list itself, so entries can still be
    /// added or removed in place and that changes the asset's data.
    /// </summary>
    public List<CharacterSheet> EnemyList {
        get {
            return _enemyList;
        }
    }
    #endregion
}
