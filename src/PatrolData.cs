/*
 * Configures a patrol: the stages whose level sections are drawn from, enemy set overrides, loot
 * for the run and the end chest, a min-max section count and an allegiance requirement.
 * StageData's patrol constructor reads Stages, SectionCount, Loot, EndLevelChest and EndLevelLoot
 * from it.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu( fileName = "PatrolData", menuName = "Blitz/Data/PatrolData", order = 1 )]
public class PatrolData : ScriptableObject
{
	[SerializeField] private List<StageData> _stages;
	[SerializeField] private List<EnemySet> _enemySetOverrides;
	[SerializeField] private StaticLootElement _loot;
	[SerializeField] private StaticLootElement _endLevelLoot;
	[SerializeField] private GameObject _endLevelChest;
	/// <summary>
	/// x and y hold the lower and upper section count, each kept between 0 and 100 by the slider.
	/// </summary>
	[SerializeField] [MinMaxSlider( 0, 100 )] private Vector2 _sectionCount;
	[SerializeField] private int _allieganceLevelRequirement = 1;

	public List<StageData> Stages => _stages;

	public Vector2 SectionCount => _sectionCount;
	public List<EnemySet> EnemySetOverrides => _enemySetOverrides;
	/// <summary>
	/// Every read picks a fresh random override, so two reads can return different lists; the
	/// override list must not be empty.
	/// </summary>
	public List<CharacterSheet> RandomEnemySet =>
		_enemySetOverrides[Random.Range( 0, _enemySetOverrides.Count )].EnemyList;

	public StaticLootElement Loot => _loot;

	public GameObject EndLevelChest => _endLevelChest;

	public StaticLootElement EndLevelLoot => _endLevelLoot;
	public int AllieganceLevelRequirement => _allieganceLevelRequirement;
}
