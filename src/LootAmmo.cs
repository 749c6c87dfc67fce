/*
 * Ammo loot that holds an ammo type and an amount and takes its icon from the ammo configuration.
 * Collect raises a CollectLootAmmo message carrying both values. AddToInventory is not overridden,
 * so it keeps the base no-op.
 */
using Frictionless;
using MessageTypes;
using UnityEngine;

/// <summary>
/// Loot ammp class managers the ammo loot
/// </summary>
public class LootAmmo : LootBase
{
    private EAmmoType _ammoType;
    private int _amount;

    public LootAmmo(EAmmoType ammoType, int amount)
    {
        _type = ELootType.Ammo;
        _ammoType = ammoType;
        _amount = amount;
        Sprite = ConfigurationsCache.AmmoConfiguration.GetSprite(ammoType);
    }


    public override void Collect()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new CollectLootAmmo()
        {
            ammoType = _ammoType,
            amount = _amount
        });
    }

    public override string ToString()
    {
        return "Loot Ammo: " + _ammoType.ToString() + " " + _amount;
    }

}
