/*
 * Serializable UnityEvent taking one float, usable as an Inspector-set field.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventFloat : UnityEvent<float>
{
}
