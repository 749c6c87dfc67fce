/*
 * Serializable UnityEvent that hands listeners a WeaponData.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventWeaponData : UnityEvent<WeaponData>
{
}
