/*
 * Lists the weapons that can go into one loadout slot as a pooled grid of selection elements.
 * EnableScreen records the slot's current weapon and weapon type and rebuilds the grid. A pick is
 * broadcast as a LoadoutWeaponSelected message, which the pregame screen handles by writing the
 * weapon into the slot.
 */
#region

using System.Collections.Generic;
using Frictionless;
using UnityEngine;

#endregion

/// <summary>
///     Class that manages the pregame loadout screen
/// </summary>
public class PregameScreenLoadoutManager : MonoBehaviour
{
    [Header("Asset References")]
    [SerializeField]
    private GameObject _gundexDisplayElementModel;

    [Header("Scene References")]
    [SerializeField]
    private Transform _gridContentHolder;

    /// <summary>
    /// Pool of grid elements; it only grows, and surplus elements stay hidden.
    /// </summary>
    private List<LoadoutSelectionElement> _gridElements = new List<LoadoutSelectionElement>();

    private RuntimeWeapon _currentWeapon;
    private EWeaponType _currentWeaponType;

    private void Start()
    {
    }

    /// <summary>
    ///     Enables the screen based on the information passed
    /// </summary>
    public void EnableScreen(EWeaponType type, WeaponSheet weapon)
    {
        _currentWeapon = GlobalStatsManager.GetWeapon(weapon);
        _currentWeaponType = type;

        UpdateGridElements();
    }

    /// <summary>
    ///     Updates all grid elements to display the crafted weapons of the current weapon type
    /// </summary>
    private void UpdateGridElements()
    {
        List<WeaponSheet> allCurrentWeapons = CollectionsCache.WeaponSheetCollection.Weapons;

        List<RuntimeWeapon> validWeapons = new List<RuntimeWeapon>();

        // The equipped weapon is listed first, at index 0. It comes from the loadout, so the
        // Loadout check below skips it in the loop and it is not listed twice.
        if (_currentWeapon != null)
            validWeapons.Add(GlobalStatsManager.GetWeapon(_currentWeapon.Sheet.name));

        foreach (LoadoutSelectionElement element in _gridElements)
            element.gameObject.SetActive(false);

        for (int i = 0; i < allCurrentWeapons.Count; i++)
        {
            // Keeps only player weapons of the slot's type that are crafted and not already
            // equipped in any slot.
            if (allCurrentWeapons[i].EnemyWeapon)
                continue;
            RuntimeWeapon thisWeapon = GlobalStatsManager.GetWeapon(allCurrentWeapons[i].name);

            if (allCurrentWeapons[i].WeaponType != _currentWeaponType)
                continue;
            if (!thisWeapon.Crafted)
                continue;
            if (GlobalStatsManager.PlayerSave.Loadout.Contains(allCurrentWeapons[i]))
                continue;

            validWeapons.Add(thisWeapon);
        }

        // New elements are made only when the pool is short, e.g. 3 pooled elements and 5 valid
        // weapons creates 2.
        if (_gridElements.Count < validWeapons.Count)
            InstantiateGridElements(validWeapons);


        for (int i = 0; i < validWeapons.Count; i++)
        {
            _gridElements[i].UpdateDisplay(validWeapons[i], i, false);
            _gridElements[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    ///     Instantiates the grid elements that are still missing
    /// </summary>
    /// <param name="validWeapons"> Elemenets to be instaitiate</param>
    private void InstantiateGridElements(List<RuntimeWeapon> validWeapons)
    {
        var amountMissing = validWeapons.Count - _gridElements.Count;
        for (var i = 0; i < amountMissing; i++)
        {
            var instantiatedBlock =
                Instantiate(_gundexDisplayElementModel, _gridContentHolder).GetComponent<LoadoutSelectionElement>();

            // The listener is added once at creation, so reused elements do not fire it twice.
            instantiatedBlock.OnButtonPressed.AddListener(OnWeaponSelected);

            _gridElements.Add(instantiatedBlock);
        }
    }

    private void OnWeaponSelected(RuntimeWeapon weapon)
    {
        SoundConfiguration.PlaySound(SoundConfiguration.LobbySelectGun);
        // Picking a weapon clears its just-crafted flag before the selection is broadcast.
        weapon.SetJustCrafted(false);

        MessageRouter router = Frictionless.ServiceFactory.Instance.Resolve<MessageRouter>();
        router.RaiseMessage(new MessageTypes.LoadoutWeaponSelected {selectedWeapon = weapon});
    }
}
