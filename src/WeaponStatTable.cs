/*
 * Asset holding a level cap and a list of maximum trait points indexed by rank.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon Stat Table", menuName = "Blitz/Sheets/Weapon Stat Table", order = 1)]
public class WeaponStatTable : ScriptableObject
{
    [SerializeField] private float _levelCap = 10;
    [SerializeField] private List<int> _maxTraitPoints = new List<int>();

    public float LevelCap => _levelCap;

    /// <summary>
    /// Rank is a direct index, so it must be from 0 to Count minus one or the list throws.
    /// </summary>
    public int GetMaxTraits(int rank)
    {
        return _maxTraitPoints[rank];
    }
}
