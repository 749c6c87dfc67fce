using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded by CollectionsCache from "Collections/[Collection] CurrencySheets".
/// </summary>
[CreateAssetMenu(fileName = "[Collection] CurrencySheets", menuName = "Blitz/Collection/Currency Sheet Collection", order = 1)]
public class CurrencySheetCollection : ScriptableObject {
    #region Private Variables
    private static string pathToSaveData = "Assets/[RelicHuntersBlitz]/Data/DataCurrencySheets/";

    /// <summary>
    /// The Currencies property returns this list itself, not a copy.
    /// </summary>
    [SerializeField, ReadOnly]
    private List<CurrencySheet> _currencies = new List<CurrencySheet>();

    #endregion
    #region Public Properties
    /// <summary>
    /// All currencies.
    /// </summary>
    /// <value>The currencies.</value>
    public List<CurrencySheet> Currencies {
        get {
            return _currencies;
        }
    }
    #endregion

    #region CurrencySheetCollection
    /// <summary>
    /// Gets a currency sheet by its type.
    /// </summary>
    /// <param name="currencyType">Type of currency</param>
    /// <returns>CurrencySheet or null</returns>
    public CurrencySheet GetItem(ECurrencyType currencyType) {
        // Linear scan; returns the first sheet of that type, or null if none exists.
        for (int i = 0; i < _currencies.Count; i++) {
            if (currencyType == _currencies[i].CurrencyType) {
                return _currencies[i];
            }
        }
        return null;
    }
    #endregion
}
