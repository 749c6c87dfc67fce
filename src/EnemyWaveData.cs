/*
 * Stores a list of enemy sets as an asset created from the editor menu, and the property hands out
 * and replaces that same list reference.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "[EnemySet] newWaveData", menuName = "Blitz/Enemies/Wave", order = 1 )]
public class EnemyWaveData : ScriptableObject
{
	[SerializeField] private List<EnemySet> _enemySets;
	public List<EnemySet> EnemySets 
	{
		get { return _enemySets; }
		set { _enemySets = value; }
	}
}
