/*
 * Serializable UnityEvent carrying a Vector2, so the Inspector can serialize it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityEventVector2 : UnityEvent<Vector2>
{
}
