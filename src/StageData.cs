/*
 * Describes a playable stage: game mode, text tags, enemy level and element, unlock rules, a list
 * of level section prefabs and loot. Stage assets are authored in the editor. The PatrolData
 * constructor instead builds a patrol stage at runtime, drawing random sections from all of the
 * patrol's stages and copying text, element and unlock data from the first one. EnemyPowerLevel
 * then uses the player's power level for patrols and a stage-based level otherwise.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "[StageData] newStageData", menuName = "Blitz/Data/Stage Data", order = 1)]
public class StageData : ScriptableObject
{
	[SerializeField] private EGameMode _gameMode;
	[SerializeField] private string _stageNameTag;
	public string StageNameTag { get => _stageNameTag; set => _stageNameTag = value; }
	[SerializeField] private string _stageDesriptionTag;
	public string StageDesriptionTag { get => _stageDesriptionTag; set => _stageDesriptionTag = value; }
	[SerializeField] private int _enemyLevel;
	[Space]
	[SerializeField] private int _allegianceLevelToUnlock;
	public int AllegianceLevelToUnlock { get { return _allegianceLevelToUnlock; } set { _allegianceLevelToUnlock = value; } }
	[SerializeField] private bool _unlocked;
	/// <summary>
	/// Exposes the _unlocked field under this name; patrol stages always set it to true.
	/// </summary>
	public bool UnlockedFromStart => _unlocked;

	[Space]
	[SerializeField] private List<GameObject> _levelSections;

	[Header("Enemy data")]
	[SerializeField] private EElement _element;
	[Header("Loot")]
	[SerializeField] private StaticLootElement _staticLoot;
	[SerializeField] private GameObject _endLevelChest;
	[SerializeField] private StaticLootElement _endChestLoot;

	public StageData()
	{

	}

	/// <summary>
	/// Sections are drawn without replacement from a bag holding every section of every patrol
	/// stage, and the bag is refilled when empty. With four sections in total and a count of 6, all
	/// four appear once and two more come from the refilled bag.
	/// </summary>
	public StageData(PatrolData patrolLevel)
	{
		_levelSections = new List<GameObject>();
		var stages = patrolLevel.Stages;
		List<GameObject> stageLib = CreateStageBag(patrolLevel);
		// The int cast truncates the random value drawn from SectionCount, so 3.9 gives 3
		// sections.
		var amount = (int)Vector2Extensions.RandomValue(patrolLevel.SectionCount);
		for (int i = 0; i < amount; ++i)
		{
			// The stages must hold at least one section in total whenever the count is above zero,
			// or the refilled bag is empty as well.
			if (stageLib.Count == 0)
			{
				//refill
				stageLib = CreateStageBag(patrolLevel);
			}
			var index = UnityEngine.Random.Range(0, stageLib.Count);
			_levelSections.Add(stageLib[index]);
			stageLib.Remove(stageLib[index]);
		}

		_gameMode = EGameMode.patrols;
		_staticLoot = patrolLevel.Loot;
		// Name, description, unlock level and element all come from the first listed stage, so
		// Stages must not be empty.
		_stageNameTag = stages[0].StageNameTag;
		_stageDesriptionTag = stages[0].StageDesriptionTag;
		// The enemy level is fixed from the player's allegiance currency at the moment the patrol
		// stage is built.
		_enemyLevel = GlobalStatsManager.GetAllegianceLevel(GlobalStatsManager.PlayerSave.GetCurrencyValue(ECurrencyType.Allegiance));
		_allegianceLevelToUnlock = stages[0].AllegianceLevelToUnlock;
		_unlocked = true;
		_element = stages[0].Element;
		_endLevelChest = patrolLevel.EndLevelChest;
		_endChestLoot = patrolLevel.EndLevelLoot;
	}

	private List<GameObject> CreateStageBag(PatrolData patrolLevel)
	{
		var stages = patrolLevel.Stages;
		var stageLib = new List<GameObject>();
		foreach (var stage in stages)
		{
			stageLib.AddRange(stage.LevelSections);
		}

		return stageLib;
	}

	/// <summary>
	/// For non-patrol stages an enemy level of 1 passes 0 to GetBasePowerLevel.
	/// </summary>
	public int EnemyPowerLevel
	{
		get
		{
			if (_gameMode == EGameMode.patrols)
			{
				//patrols enemy level scales with player power level
				return GlobalStatsManager.PowerLevel.Value;
			}
			else
			{
				//blitz enemy level corresponds to stage index, which correspond to allegiance level - 1
				return GlobalStatsManager.GetBasePowerLevel(_enemyLevel - 1);
			}
		}
	}
	public EElement Element => _element;


	public List<GameObject> LevelSections => _levelSections;
	public StaticLootElement StaticLoot => _staticLoot;
	public GameObject EndLevelChest => _endLevelChest;
	public StaticLootElement EndChestLoot => _endChestLoot;
	public EGameMode GameMode => _gameMode;

	public int EnemyLevel => _enemyLevel;
}
