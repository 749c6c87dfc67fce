/*
 * Plain structs for messages about a change of equipped weapon, a change of screen, a selected
 * character and collected ammo, currency, ingredient or recipe loot.
 */
using CommandSystem;

namespace MessageTypes
{
    public struct ChangeEquippedWeapon
    {
        public WeaponSheet weaponSheet;
        /// <summary>
        /// Copying the struct copies only this array reference, so every copy shares the same ammo
        /// values.
        /// </summary>
        public int[] currentAmmo;
    }

    public struct ChangeScreen
    {
        public EMenuScreen from;
        public EMenuScreen to;
    }

    public struct CharacterSelected
    {
        public CharacterSheet characterSheet;
    }

    public struct CollectLootAmmo
    {
        public EAmmoType ammoType;
        public int amount;
    }

    public struct CollectLootCurrency
    {
        public ECurrencyType currencyType;
        public int amount;
    }

    public struct CollectLootIngredient
    {
        public ERarity rarity;
        public int amount;
    }

    public struct CollectLootRecipe
    {
        public WeaponSheet weapon;
    }
}
