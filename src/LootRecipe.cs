/*
 * Weapon recipe loot holding a weapon sheet and a count. Collect raises CollectLootRecipe with
 * only the weapon, while AddToInventory passes both the weapon and the count to
 * GlobalStatsManager. ToString runs the weapon's name through RosettaStone.Interpret.
 */
using Frictionless;
using K10;
using K10.Localization;
using MessageTypes;
using UnityEngine;

public class LootRecipe : LootBase
{
    WeaponSheet _weapon;
    public WeaponSheet Weapon => _weapon;
    int _count;
    public int Count => _count;
    
    public LootRecipe(WeaponSheet weapon, int count)
    {
        _type = ELootType.Recipe;

        _count = count;
        _weapon = weapon;
        // The icon is chosen per weapon from the loot configuration.
        Sprite = ConfigurationsCache.LootConfiguration.GetSprite(_weapon);
    }

    public override void Collect()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new CollectLootRecipe()
        {
            weapon = _weapon
        });
    }

    public override void AddToInventory()
    {
        GlobalStatsManager.ReceiveWeaponRecipe(_weapon, _count);
    }

    public override string ToString()
    {
        return "Loot Recipe: " + RosettaStone.Interpret(_weapon.name);
    }
}
