using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every weapon sheet, enemy ones included. Loaded by CollectionsCache from
/// "Collections/[Collection] WeaponSheets".
/// </summary>
[CreateAssetMenu(fileName = "[Collection] WeaponSheets", menuName = "Blitz/Collection/Weapon Sheet Collection", order = 1)]
public class WeaponSheetCollection : ScriptableObject
{
    [SerializeField, ReadOnly] private List<WeaponSheet> _weapons = new List<WeaponSheet>();
    public List<WeaponSheet> Weapons => _weapons;
}
