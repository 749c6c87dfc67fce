/*
 * Serializable UnityEvent passing a GameObject, so listeners can be wired in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityEventGameObject : UnityEvent<GameObject>
{
}
