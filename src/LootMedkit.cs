/*
 * Medkit loot with no amount. It uses the medkit sprite from the ammo configuration, raises an
 * empty CollectLootMedkit message on Collect, and keeps the base no-op for AddToInventory.
 */
using Frictionless;
using K10;
using MessageTypes;
using UnityEngine;

/// <summary>
/// Loot medkit managers MedKit loot class
/// </summary>
public class LootMedkit : LootBase
{
    public LootMedkit()
    {
        _type = ELootType.Health;
        Sprite = ConfigurationsCache.AmmoConfiguration.MedKitSprite;
    }


    public override void Collect()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new CollectLootMedkit());
    }
    public override string ToString()
    {
        return "Loot Medkit" ;
    }
}
