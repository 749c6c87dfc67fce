/*
 * Serializable UnityEvent with a RuntimeWeapon argument for Inspector wiring.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventRuntimeWeapon : UnityEvent<RuntimeWeapon>
{
}
