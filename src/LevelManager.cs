/*
 * Runs a level made of sections that are played one after another. Initialize wires up the player,
 * subscribes to PlayerEnteredPortal, initializes LevelLootManager, and initializes every section,
 * gathering all enemies and chests for the loot system. It then activates the first section and
 * creates a single hidden portal. In story and patrol modes, killing the whole section shows the
 * portal at the section's spawn point; in the last section it also completes the level and spawns
 * the end chest. Entering the portal advances _currentSectionIndex and then either teleports the
 * player into the next section or raises AllEnemiesDefeated.
 */
using Frictionless;
using MessageTypes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds references to the place SectionManager with all the elements of the level
/// </summary>
public class LevelManager : MonoBehaviour
{
    [SerializeField] CanvasGroup _mainCanvasGroup;
    [SerializeField] private CameraPointController _camera;
    [SerializeField] LootSystem _lootSystem;

    PortalTrack _portalTrack;

    private StageData _stageData;
    public StageData StageData { get => _stageData; set => _stageData = value; }


    /// <summary>
    /// Holds the LootDropBehaviour of every enemy across all sections. It is filled once in
    /// Initialize and handed to the loot system.
    /// </summary>
    List<LootDropBehaviour> _allEnemies = new List<LootDropBehaviour>();
    public List<LootDropBehaviour> AllEnemies => _allEnemies;

    List<LootDropBehaviour> _allChests = new List<LootDropBehaviour>();
    public List<LootDropBehaviour> AllChests => _allChests;

    private GameObject _player;
    public GameObject Player => _player;
    
    EdgeArrowController _edgeArrowController;
    #region ENDGAME PORTAL
    [Header("Endgame Portal")]
    [SerializeField] protected GameObject _portalModel;
    /// <summary>
    /// One portal reused by every section: it is moved and re-enabled, never created again.
    /// </summary>
    protected PortalController _instantiatedPortal;
    #endregion ENDGAME PORTAL
    private CharacterDataController _playerData;

    protected LevelLootManager _levelLootManager;

    protected Transform _transform;

    List<SectionManager> _sectionManagers;
    /// <summary>
    /// Index of the section being played. Only OnPlayerEnterPortal advances it.
    /// </summary>
    protected int _currentSectionIndex = 0;
    /// <summary>
    /// Counts kills in the current section only; ActivateCurrentSection resets it to 0.
    /// </summary>
    protected int _deadEnemiesCount;

    /// <summary>
    /// Hack for boss added
    /// </summary>
    [Header("Hack for Boss Stages")]
    [SerializeField] protected bool _bossStage = false;

    /// <summary>
    /// Enemy Defeated Event
    /// </summary>
    public UnityEventGameObject EnemyDefeated = new UnityEventGameObject();


    /// <summary>
    /// InstantiatePortal uses _transform as the portal's parent, so Start needs to run before
    /// Initialize for the portal to sit under this object.
    /// </summary>
    private void Start()
    {
        _transform = transform;
    }

    /// <summary>
    /// Initializes LevelManager level
    /// </summary>
    /// <param name="player">GameObject ref</param>
    /// <param name="sections">List<SectionManager> ref</param>
    public void Initialize(GameObject player, List<SectionManager> sections)
    {
        _player = player;
        _playerData = _player.GetComponent<CharacterDataController>();
        _edgeArrowController = FindObjectOfType<EdgeArrowController>();

        _stageData = GlobalStatsManager.SelectedStage;
        #region SUBSCRIPTIONS
        // PortalController raises PlayerEnteredPortal when the player steps in, and this handler
        // moves play to the next section.
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<PlayerEnteredPortal>(OnPlayerEnterPortal);
        #endregion

        // LevelLootManager must be on the same GameObject. It is initialized before the loop so
        // that its player references exist before its totals are raised.
        _levelLootManager = GetComponent<LevelLootManager>();
        _levelLootManager.Initialize(player);

        _sectionManagers = sections;
        for (int i = 0; i < _sectionManagers.Count; i++)
        {
            // Each section spawns its enemies and chests here, up front, so the totals and lists
            // cover the whole level before play starts.
            _sectionManagers[i].Initialize();
            _levelLootManager.LevelTotalEnemies += _sectionManagers[i].Enemies.Count;
            for (int j = 0; j < _sectionManagers[i].Enemies.Count; j++)
            {
                // An enemy without LootDropBehaviour adds a null entry here.
                _allEnemies.Add(_sectionManagers[i].Enemies[j].GetComponent<LootDropBehaviour>());
            }

            _levelLootManager.LevelTotalChests += _sectionManagers[i].Chests.Count;
            for (int j = 0; j < _sectionManagers[i].Chests.Count; j++)
            {
                _allChests.Add(_sectionManagers[i].Chests[j].GetComponent<LootDropBehaviour>());
            }
        }

        // Only the first section is activated here. Later sections stay dormant until
        // WaitForPortalAnim reaches them.
        ActivateCurrentSection();

        // Restores normal speed, since TimeController effects can leave timeScale at 0 or below 1.
        Time.timeScale = 1;

        // The portal starts at section 0's spawn point, hidden. It has to exist before
        // PortalTrack.SetPortal below.
        InstantiatePortal();
        _instantiatedPortal.gameObject.SetActive(false);

        // Drops are calculated once for the whole level, using every section's enemies and chests.
        _lootSystem.CalculateDrops(GlobalStatsManager.SelectedStage, _allEnemies, _allChests);
        _portalTrack = FindObjectOfType<PortalTrack>();
        _portalTrack.SetPortal(_instantiatedPortal.transform);
        _portalTrack.Hide();
    }


    public virtual void OnEnemyDefeated(GameObject enemy)
    {
        // The kill count and the EnemyDefeated event run in every game mode. Only the portal logic
        // below depends on the mode.
        _deadEnemiesCount++;
        EnemyDefeated.Invoke(enemy);

        // Only story and patrols open the portal on kills. In other game modes, this method never
        // opens it.
        if (GlobalStatsManager.SelectedStage.GameMode == EGameMode.story || GlobalStatsManager.SelectedStage.GameMode == EGameMode.patrols)
        {
            // Example: a section with 5 enemies opens the portal on the fifth kill. A section with
            // no enemies never opens it here, because no kill arrives.
            if (_deadEnemiesCount >= _sectionManagers[_currentSectionIndex].Enemies.Count)
            {
                _instantiatedPortal.transform.position = _sectionManagers[_currentSectionIndex].PortalSpawnPosition;
                _instantiatedPortal.gameObject.SetActive(true);
                _instantiatedPortal.ResetAnimation();

                _portalTrack.Show();

                // In the last section the end chest spawns as the portal opens. Entering that
                // portal then raises AllEnemiesDefeated.
                if (_currentSectionIndex >= _sectionManagers.Count - 1)
                {
                    StartCoroutine(EndGameRoutine(enemy.transform.position));
                }
            }
        }
    }

    /// <summary>
    /// Places the portal the same way OnEnemyDefeated does, but without the kill count, the mode
    /// check or PortalTrack.Show.
    /// </summary>
    public void ActivatePortalForBossDefeated()
    {
        _instantiatedPortal.transform.position = _sectionManagers[_currentSectionIndex].PortalSpawnPosition;
        _instantiatedPortal.gameObject.SetActive(true);
        _instantiatedPortal.ResetAnimation();
    }

    public void OnPlayerEnterPortal(PlayerEnteredPortal message)
    {
        _portalTrack.Hide();

        // The player stays blocked until WaitForPortalAnim releases them. After the last section,
        // nothing here releases them.
        _playerData.BlockCharacter(this);

        // Example: with 3 sections, entering from index 2 sets the index to 3, which fails the
        // check and ends the level.
        _currentSectionIndex++;
        if (_currentSectionIndex < _sectionManagers.Count)
        {
            StartCoroutine(WaitForPortalAnim());
        }
        else
        {
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new AllEnemiesDefeated());
        }
    }

    /// <summary>
    /// Marks the level as complete. After 0.2 s it spawns the stage's end chest at the last kill
    /// and fills it with currencies, ingredients and weapons.
    /// </summary>
    private IEnumerator EndGameRoutine(Vector3 lastEnemyPosition)
    {
        GlobalStatsManager.LevelCompleted();

        yield return new WaitForSeconds(0.2f);
        var chest = Instantiate(GlobalStatsManager.SelectedStage.EndLevelChest, lastEnemyPosition, Quaternion.identity).GetComponent<LootDropBehaviour>();
        StaticLootElement endChestLoot = GlobalStatsManager.SelectedStage.EndChestLoot;

        // Here the slots are 0 allegiance, 1 soft and 2 hard, which is a different order from
        // LevelLootManager's _staticCurrencies.
        chest.SetCurrency(0, endChestLoot.Allegiance);
        chest.SetCurrency(1, endChestLoot.SoftCurrency);
        chest.SetCurrency(2, endChestLoot.HardCurrency);

        foreach(DropIngredientData ingredient in endChestLoot.Ingredients)
        {
            int count = 0;
            int units = ingredient.Count;
            // With a DropChance of 1 or less, ShouldDrop is read once per unit and each true read
            // adds one, so a Count of 3 yields 0 to 3. Above 1, all Count units drop.
            if (ingredient.DropChance <= 1)
            {
                for (int i = 0; i < units; i++)
                {
                    if (ingredient.ShouldDrop) count++;
                }
            }
            else
            {
                count = ingredient.Count;
            }

            chest.AddItemToDrop(ingredient.Ingredient, count);
        }

        foreach(WeaponDrop weaponDrop in endChestLoot.Weapons)
        {
            // The weapon quantity is a random value from Range, truncated to int. It is then
            // filtered per unit the same way ingredients are.
            int count = (int)weaponDrop.Range.RandomValue();
            int finalCount = 0; 
            if (weaponDrop.DropChance <= 1)
            {
                for (int i = 0; i < count; i++)
                {
                    if (weaponDrop.ShouldDrop) finalCount++;
                }
            }
            else
            {
                finalCount = count;
            }

            Debug.Log("Last chest will drop " + weaponDrop.Weapon + finalCount);
            chest.AddWeaponToDrop(weaponDrop.Weapon, finalCount);
        }
    }

    private IEnumerator WaitForPortalAnim()
    {
        yield return new WaitForSeconds(0.5f);
        // _currentSectionIndex was already advanced in OnPlayerEnterPortal, so this is the new
        // section's start point.
        _player.transform.position = _sectionManagers[_currentSectionIndex].PlayerStartPosition;
        // Clears the movement input, so the player does not keep moving after being teleported.
        _player.GetComponent<CharacterMovementController>().SetMovementDirection(Vector2.zero);

        // The camera jumps to its target before OnFinishedSectionCameraTransition is raised, so
        // listeners see the final camera position.
        _camera.TeleportToTarget();
        Debug.DrawLine(_player.transform.position, _camera.transform.position, Color.red, 20);
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.OnFinishedSectionCameraTransition());

        yield return new WaitForSeconds(0.5f);
        _playerData.WeaponGraphics.ShowWeapon.Release("Teleport");

        _playerData.ReleaseCharacter(this);
        yield return new WaitForSeconds(0.3f);

        // Enemies appear only after the player has been released and the last 0.3 s delay has
        // passed.
        ActivateCurrentSection();
    }

    public virtual void InstantiatePortal()
    {
        // When called from Initialize, _currentSectionIndex is 0, so the portal spawns at the
        // first section's point.
        _instantiatedPortal = Instantiate(_portalModel, _sectionManagers[_currentSectionIndex].PortalSpawnPosition, Quaternion.identity, _transform).GetComponent<PortalController>();
    }

    private void ActivateCurrentSection()
    {
        _sectionManagers[_currentSectionIndex].ActivateSection();

        _edgeArrowController.SetEnemies(_sectionManagers[_currentSectionIndex].Enemies);
        _edgeArrowController.Initialize();
        // Resetting the count here makes OnEnemyDefeated compare against this section's enemy
        // count only.
        _deadEnemiesCount = 0;
    }

    public void HideUI()
    {
        // Hides the main canvas and stops it from taking input. ShowUI restores all three
        // settings.
        _mainCanvasGroup.alpha = 0;
        _mainCanvasGroup.interactable = false;
        _mainCanvasGroup.blocksRaycasts = false;
    }

    public void ShowUI()
    {
        _mainCanvasGroup.alpha = 1;
        _mainCanvasGroup.interactable = true;
        _mainCanvasGroup.blocksRaycasts = true;
    }
}
