using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CurrencyType is the key CurrencySheetCollection.GetItem searches and the first match wins, so
/// give each type one sheet. The setters below write the shared asset, so runtime changes reach
/// every reader.
/// </summary>
[CreateAssetMenu(fileName = "NewCurrencySheet", menuName = "Blitz/Sheets/Currency Sheet", order = 1)]
public class CurrencySheet : ScriptableObject {
    #region Variables
    [SerializeField]
    private ECurrencyType _currencyType;

    [SerializeField]
    private string _nameTag;

    [SerializeField]
    private string _flavourTextTag;

    [SerializeField]
    private Sprite _icon;
    #endregion

    #region Public Properties
    /// <summary>
    /// The type of this currency.
    /// </summary>
    /// <value>The type.</value>
    public ECurrencyType CurrencyType {
        get {
            return _currencyType;
        }
        set {
            _currencyType = value;
        }
    }

    /// <summary>
    /// Name tag of this currency.
    /// </summary>
    /// <value>The name of the resource.</value>
    public string NameTag {
        get {
            return _nameTag;
        }
        set {
            _nameTag = value;
        }
    }

    /// <summary>
    /// Flavour text tag of this currency.
    /// </summary>
    /// <value>The flavour text of the resource.</value>
    public string FlavourTextTag {
        get {
            return _flavourTextTag;
        }
        set {
            _flavourTextTag = value;
        }
    }

    /// <summary>
    /// The icon of this currency.
    /// </summary>
    /// <value>The icon.</value>
    public Sprite Icon {
        get {
            return _icon;
        }
        set {
            _icon = value;
        }
    }
    #endregion
}

public class CurrencySheetComparer : Comparer<CurrencySheet> {
    /// <summary>
    /// Compares two currency sheets by their currency type.
    /// </summary>
    public override int Compare(CurrencySheet x, CurrencySheet y) {
        // Orders by the enum's underlying number, not its name; renumbering ECurrencyType changes
        // the sort order.
        if ((int)x.CurrencyType < (int)y.CurrencyType) {
            return -1;
        }
        if ((int)x.CurrencyType > (int)y.CurrencyType) {
            return 1;
        }
        return 0;
    }
}
