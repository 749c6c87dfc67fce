/*
 * Serializable UnityEvent that passes a Transform to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityEventTransform : UnityEvent<Transform>
{
}
