/*
 * Currency loot for soft currency, hard currency or allegiance. The constructor maps the currency
 * type to the matching loot type and picks the icon from the currency sheet collection. Collect
 * only raises a CollectLootCurrency message, while AddToInventory credits the amount through
 * GlobalStatsManager.
 */
using Frictionless;
using MessageTypes;
using UnityEngine;

public class LootCurrency : LootBase
{
    #region PROPERTIES

    private ECurrencyType _currencyType;
    private int _amount;

    public ECurrencyType CurrencyType { get => _currencyType; set => _currencyType = value; }
    public int Amount { get => _amount; set => _amount = value; }


    #endregion PROPERTIES


    public LootCurrency(ECurrencyType currencyType, int amount)
    {
        // A currency type outside these three cases leaves _type at the enum's default value.
        switch(currencyType)
        {
            case ECurrencyType.SoftCurrency:
                _type = ELootType.SoftCurrency;
                break;
            case ECurrencyType.HardCurrency:
                _type = ELootType.HardCurrency;
                break;
            case ECurrencyType.Allegiance:
                _type = ELootType.Allegiance;
                break;
        }

        _currencyType = currencyType;
        _amount = amount;
        // The icon is looked up by currency type, so every currency type needs an entry in
        // CurrencySheetCollection.
        Sprite = CollectionsCache.CurrencySheetCollection.GetItem(currencyType).Icon;
    }


    public override void Collect()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new CollectLootCurrency()
        {
            currencyType = _currencyType,
            amount = _amount
        });

    }

    public override void AddToInventory()
    {
        // This is what actually changes the player's balance; Collect only announces the pickup.
        GlobalStatsManager.ReceiveCurrency(_currencyType, _amount);
    }

    public override string ToString()
    {
        return "Loot Currency: " + _currencyType.ToString() + " " + _amount;
    }
}
