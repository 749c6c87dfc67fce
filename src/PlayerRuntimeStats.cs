/*
 * Holds per-run player state: health, maximum and current ammo per loadout slot, the equipped
 * weapon sheets, and which equipped weapon is active.
 */
using System.Collections.Generic;

public class PlayerRuntimeStats
{
    public float Health;
    public float MaxHealth;


    private int[] _maxAmmo = new int[BlitzConstants.loadoutSize];
    public int[] MaxAmmo => _maxAmmo;
    public int[] CurrentAmmo = new int[BlitzConstants.loadoutSize];

    public void SetAmmos(int index, int value)
    {
        _maxAmmo[index] = value;
        CurrentAmmo[index] = value;
    }

    public int EquipedWeaponIndex = 2;
    public List<WeaponSheet> EquipedWeapons = new List<WeaponSheet>();
}
