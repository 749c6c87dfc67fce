/*
 * Holds a list of static loot assets, marked ReadOnly for the inspector, and exposes it with no
 * lookup of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "[Collection] StaticLoot", menuName = "Blitz/Collection/Static Loot Collection", order = 1 )]
public class StaticLootDataCollection : ScriptableObject
{
	[SerializeField] [ReadOnly] private List<StaticLootElement> _lootData = new();

	public List<StaticLootElement> LootData => _lootData;
}
