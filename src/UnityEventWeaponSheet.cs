/*
 * Serializable UnityEvent that hands listeners a WeaponSheet.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventWeaponSheet : UnityEvent<WeaponSheet>
{
}
