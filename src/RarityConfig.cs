/*
 * ScriptableObject that keeps the sprites and colours used for rarities and weapon traits. It is
 * loaded once from Resources and shared through a static property.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
///     General configurations for weapon rarities
///     All references are stored here
/// </summary>
[CreateAssetMenu(fileName = "RarityConfig", menuName = "Blitz/RarityConfig", order = 1)]
public class RarityConfig : ScriptableObject
{
    [SerializeField] private List<TraitIconPair> _traitIcons = new List<TraitIconPair>();
    private static RarityConfig _rarityConfig;
    [SerializeField] private Sprite[] _bags;
    [SerializeField] private Sprite[] _weaponRankSprites;
    [SerializeField] private Color[] _colors;
    [SerializeField] private Sprite[] _weaponBorders;
    [SerializeField] private Sprite[] _weaponBgs;

    public static RarityConfig RarityConfiguration
    {
        get
        {
            // Loads from Collections/RarityConfig on first access and caches the result; if the
            // load finds nothing, the next access tries again.
            if (_rarityConfig == null)
                _rarityConfig = Resources.Load<RarityConfig>("Collections/RarityConfig");
            return _rarityConfig;
        }
    }

    public Color[] Colors => _colors;

    /// <summary>
    /// Linear search that returns the first icon listed for the trait, or null when none is listed.
    /// </summary>
    public Sprite GetTraitIcon(EWeaponTrait trait)
    {
        foreach (var pair in _traitIcons)
        {
            if (pair.Trait == trait)
                return pair.Icon;
        }

        return null;
    }

    public Sprite[] WeaponBorders => _weaponBorders;

    public Sprite[] WeaponRankSprites => _weaponRankSprites;
    public Sprite[] WeaponBgs => _weaponBgs;

    public Sprite[] Bags => _bags;
}

/// <summary>
/// One trait and its icon, edited as a list entry in the inspector.
/// </summary>
[System.Serializable]
public class TraitIconPair
{
    [SerializeField]
    public EWeaponTrait Trait;

    [SerializeField]
    public Sprite Icon;
}
