/*
 * One section of a level. In the editor, spawn points are gathered from child objects. Initialize
 * spawns enemies and chests ahead of play, and ActivateSection later turns them on. Enemies spawn
 * inactive at random positions around the chosen spawn points. Activation hooks each enemy's death
 * to EnemyDead, which fires OnEnemiesDefeated once the alive list is empty. After activation,
 * messages announce the spawned enemies and the chests' interaction behaviours. LevelManager calls
 * Initialize for every section at level start, but ActivateSection only for the section being
 * played.
 */
using Frictionless;
using MessageTypes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Section Manager Logic
/// </summary>
public class SectionManager : MonoBehaviour
{
    #region ASSET REFERENCES
    [Header("Asset References")]

    [SerializeField] protected GameObject _chestModel;
    #endregion ASSET REFERENCES

    #region SCENE REFERENCES
    [Header("Scene References")]
    [SerializeField] private Transform _playerStartPosition;
    [SerializeField] private Transform _portalSpawnPosition;
    [SerializeField] private List<EnemySpawnPoint> _enemySpawnPoints;
    [SerializeField] private List<ChestSpawnPoint> _chestSpawnPoints;
    #endregion SCENE REFERENCES

    #region INTERNAL FIELDS
    /// <summary>
    /// Spawned enemy controllers. SpawnEnemies fills this list, and LevelManager reads it for
    /// counts, loot and edge arrows.
    /// </summary>
    private List<CharacterDataController> _enemies = new List<CharacterDataController>();
    private List<GameObject> _chests = new List<GameObject>();
    #endregion INTERNAL FIELDS

    #region EVENTS
    public UnityEventVoid OnSectionStart = new UnityEventVoid();
    public UnityEventVoid OnEnemiesDefeated = new UnityEventVoid();
    #endregion EVENTS

    #region PROPERTIES
    public Vector3 PlayerStartPosition
    {
        get
        {
            return _playerStartPosition.position;
        }
    }

    public Vector3 PortalSpawnPosition
    {
        get
        {
            return _portalSpawnPosition.position;
        }
    }

    public List<EnemySpawnPoint> EnemySpawnPoints
    {
        get
        {
            return _enemySpawnPoints;
        }
        set
        {
            _enemySpawnPoints = value;
        }
    }

    protected List<ChestSpawnPoint> ChestSpawnPoints
    {
        get
        {
            return _chestSpawnPoints;
        }
        set
        {
            _chestSpawnPoints = value;
        }
    }

    public List<CharacterDataController> Enemies
    {
        get
        {
            return _enemies;
        }
    }

    public List<GameObject> Chests
    {
        get
        {
            return _chests;
        }
        set
        {
            _chests = value;
        }
    }

    protected GameObject InstantiatedPortal { get => instantiatedPortal; set => instantiatedPortal = value; }
    #endregion PROPERTIES

    #region UNITY METHODS
    private void OnValidate()
    {
        // Rebuilt from the children whenever the component changes in the editor.
        // GetComponentsInChildren without arguments skips inactive children.
        _enemySpawnPoints = new List<EnemySpawnPoint>(GetComponentsInChildren<EnemySpawnPoint>());
        _chestSpawnPoints = new List<ChestSpawnPoint>(GetComponentsInChildren<ChestSpawnPoint>());
    }
    #endregion UNITY METHODS

    #region PUBLIC METHODS
    /// <summary>
    /// Initializes references
    /// </summary>
    public void Initialize()
    {
        _levelLootManager = GetComponentInParent<LevelLootManager>();

        SpawnEnemies();
        SpawnChests();
    }
    /// <summary>
    /// Activate gameplay for this section (Spawn enemies)
    /// </summary>
    public void ActivateSection()
    {
        // Enemies are activated before chests, and OnSectionStart fires only after both are set
        // up.
        InitializeEnemies();
        InitializeChests();

        OnSectionStart.Invoke();
    }
    #endregion PUBLIC METHODS

    #region SERVICE METHODS

    #region ENEMIES
    private void SpawnEnemies()
    {
        // Asks BlitzHelpers.GetRandomListElements for 1 element of _enemySpawnPoints; the loop
        // handles whatever count comes back.
        List<EnemySpawnPoint> enemySpawnPoints = BlitzHelpers.GetRandomListElements(_enemySpawnPoints, 1);

        for (int i = 0; i < enemySpawnPoints.Count; i++)
        {
            List<CharacterSheet> randomEnemySet = enemySpawnPoints[i].EnemySet.EnemyList;

            // In patrol mode the enemy set comes from the selected patrol, but the position still
            // comes from the spawn point.
            if(GlobalStatsManager.SelectedStage.GameMode == EGameMode.patrols)
            {
                randomEnemySet = GlobalStatsManager.SelectedPatrol.RandomEnemySet;
            }

            for (int j = 0; j < randomEnemySet.Count; j++)
            {
                // A random angle plus a random fraction of Radius places the enemy inside a disc
                // around the point. Example: with Radius 4 and a roll of 0.5, the enemy lands 2
                // units away. Because the distance is drawn uniformly, positions cluster toward
                // the centre.
                var angle = Random.value * 2f * Mathf.PI;
                Vector2 enemyPos = (Vector2)enemySpawnPoints[i].transform.position + (new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * enemySpawnPoints[i].Radius * Random.value);

                var instantiatedEnemy = Instantiate(randomEnemySet[j].Prefab, enemyPos, Quaternion.identity, _transform);

                var characterController = instantiatedEnemy.GetComponent<CharacterDataController>();

                characterController.LoadCharacter(characterController.DefaultCharacter);
                _enemies.Add(characterController);

                // The enemy stays inactive until InitializeEnemies turns it on.
                instantiatedEnemy.SetActive(false);
            }
        }

    }

    public void EnemyDead(GameObject enemy)
    {
        // The Contains check ignores duplicate or unknown deaths, so OnEnemiesDefeated fires only
        // when the last tracked enemy is removed.
        if (_aliveEnemies.Contains(enemy))
        {
            _aliveEnemies.Remove(enemy);
            if (_aliveEnemies.Count <= 0)
            {
                OnEnemiesDefeated.Invoke();
            }
        }
    }

    private void InitializeEnemies()
    {
        for (int i = 0; i < _enemies.Count; i++)
        {
            CharacterDataController enemy = _enemies[i];
            enemy.gameObject.SetActive(true);
            // The lambda captures this iteration's local enemy, so each death reports its own
            // GameObject.
            enemy.Stats.OnDeath.AddListener(() => EnemyDead(enemy.gameObject));
            enemy.Stats.InitializeEnemy();
            _aliveEnemies.Add(enemy.gameObject);
        }

        // No message is sent for a section that spawned no enemies.
        if (_enemies.Count > 0)
        {
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new FinishedSpawningEnemies() { enemies = _enemies });

        }
    }
    #endregion ENEMIES

    #region CHESTS
    private void SpawnChests()
    {
        // Asks for 1 random chest spawn point; each returned point gets one chest.
        List<ChestSpawnPoint> chestSpawnPoints = BlitzHelpers.GetRandomListElements(_chestSpawnPoints, 1);

        for (int i = 0; i < chestSpawnPoints.Count; i++)
        {
            Vector2 chestPos = chestSpawnPoints[i].transform.position;

            var instantiatedChest = Instantiate(_chestModel, chestPos, Quaternion.identity, _transform);

            _chests.Add(instantiatedChest);
        }
    }

    private void InitializeChests()
    {
        List<InteractionBehaviour> interactables = new List<InteractionBehaviour>();
        // Chests with no InteractionBehaviour child still count below but are left out of the
        // list.
        for (int i = 0; i < _chests.Count; i++)
        {
            var interactable = _chests[i].GetComponentInChildren<InteractionBehaviour>();
            if (interactable != null)
            {
                interactables.Add(interactable);
            }
        }

        // Sent whenever at least one chest exists, even if the interactable list ends up empty.
        if (_chests.Count > 0)
        {
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new InteractablesInstantiated() { interactionBehaviours = interactables });
        }
    }
    #endregion CHESTS
    #endregion SERVICE METHODS
    /// <summary>
    /// Enemies still alive in the active section. InitializeEnemies fills this list and EnemyDead
    /// drains it.
    /// </summary>
    private List<GameObject> _aliveEnemies = new List<GameObject>();
    private GameObject instantiatedPortal;
    protected Transform _transform;
    private LevelLootManager _levelLootManager;
}
