/*
 * Ingredient loot built from an IngredientSheet and an amount. The sheet's rarity is copied at
 * construction and chooses the icon. Collect raises CollectLootIngredient with only the rarity and
 * the amount, while AddToInventory passes the sheet and the amount to GlobalStatsManager.
 */
using Frictionless;
using K10;
using MessageTypes;
using UnityEngine;

public class LootIngredient : LootBase
{
    private ERarity _rarity;
    private int _amount;
    public ERarity Rarity
    { get => _rarity; set => _rarity = value; }
    public int Amount { get => _amount; set => _amount = value; }

    IngredientSheet _sheet;
    public IngredientSheet Sheet => _sheet;

    public LootIngredient(IngredientSheet ingredient, int amount)
    {
        _type = ELootType.Ingredient;
        _sheet = ingredient;
        _amount = amount;
        // A null sheet throws here. Rarity is copied once, so setting Rarity later does not change
        // the icon.
        _rarity = _sheet.Rarity;

        Sprite = ConfigurationsCache.LootConfiguration.GetSprite(_rarity);
    }


    public override void Collect()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new CollectLootIngredient()
        {
            rarity = _rarity,
            amount = _amount
        });
    }
    public override void AddToInventory()
    {
        GlobalStatsManager.ReceiveIngredient(new IngredientValue() { Ingredient = _sheet, Amount = _amount });
    }

    public override string ToString()
    {
        return "Loot Ingredient: " + _sheet + " " + _amount;
    }
}
