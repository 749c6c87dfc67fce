/*
 * Serializable subclass of the argument-less UnityEvent, for Inspector-assigned listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventVoid : UnityEvent
{
}
