/*
 * Serializable UnityEvent subclass taking a CharacterSheet, so it shows in the Inspector.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventCharacterSheet : UnityEvent<CharacterSheet>
{
}
