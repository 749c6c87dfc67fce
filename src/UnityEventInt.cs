/*
 * Serializable UnityEvent with an int argument, so the Inspector can show it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventInt : UnityEvent<int>
{
}
