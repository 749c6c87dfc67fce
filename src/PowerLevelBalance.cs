using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rebel rank balance, loaded from Resources "PowerLevelBalance": allegiance needed per rank, the
/// power level each rank gives, and the allegiance a weapon craft or upgrade earns.
/// </summary>
[CreateAssetMenu(fileName = "PowerLevelBalance", menuName = "Blitz/Power Level Balance", order = 1)]
public class PowerLevelBalance : ScriptableObject
{
    [SerializeField] private List<int> _allegianceLevelReqSum = new List<int>();
    [SerializeField] private List<int> _allegianceLevelRequirement = new List<int>();
    [SerializeField] private List<int> _powerLevels = new List<int>();

    [Header("Allegiance per weapon operation, by rarity")]
    [SerializeField] private List<int> _craftAllegiance = new List<int>();
    [SerializeField] private List<int> _rankUpAllegiance = new List<int>();
    [SerializeField] private List<int> _traitUpAllegiance = new List<int>();

    public List<int> AllegianceLevelReqSum => _allegianceLevelReqSum;
    public List<int> AllegianceLevelRequirement => _allegianceLevelRequirement;

    /// <summary>
    /// Ranks past the end of the list keep the last power level.
    /// </summary>
    public int GetPowerLevel(int level)
    {
        if (_powerLevels.Count == 0)
        {
            return 0;
        }

        return _powerLevels[Mathf.Clamp(level, 0, _powerLevels.Count - 1)];
    }

    public int GetWeaponUpAllegiance(ERarity rarity, EWeaponOperation operation)
    {
        List<int> byRarity = operation == EWeaponOperation.craft ? _craftAllegiance
            : operation == EWeaponOperation.rankUp ? _rankUpAllegiance : _traitUpAllegiance;
        return (int)rarity < byRarity.Count ? byRarity[(int)rarity] : 0;
    }
}
