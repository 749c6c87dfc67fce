/*
 * Builds a gameplay level at scene start and routes how it ends. BeginLevel instantiates every
 * section of LoadingManager.NextStage side by side and bakes a navmesh from their cliff and fence
 * tiles. It then spawns the player at the current section's start and hands the player and
 * sections to the LevelManager, camera and UI. Two end paths share the static
 * EndGameSceneManager._playerWon flag: a game-end message marks a win and waits 1 second, while
 * the player's finished death animation marks a loss and waits 3. EndGameRoutine then spawns the
 * matching prefab and reports analytics.
 */
using Frictionless;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using System.Collections;
using System.Collections.Generic;

public class GameplaySceneInitializer : MonoBehaviour
{
    private static GameplaySceneInitializer _instance;

    [SerializeField] private GameObject _endGamePrefab;
    [SerializeField] private GameObject _playerLostPrefab;
    [SerializeField] private GameObject _playerPrefab;
    [SerializeField] private LevelManager _levelManager;
    [SerializeField] private CameraPointController _camera;
    [Header("Navmesh")]
    [SerializeField] private GameObject _navmeshBackgroundModel;
    [SerializeField] private GameObject _navMeshElementModel;
    /// <summary>
    /// One SectionManager per instantiated section, in LevelSections order; the index sets the
    /// section's x offset, and InitializePlayer picks the start section by index.
    /// </summary>
    private List<SectionManager> _sections = new List<SectionManager>();
    /// <summary>
    /// Assigned by InitializePlayer; Player and PlayerData dereference it, so they work only after
    /// BeginLevel has run.
    /// </summary>
    private CharacterDataController _playerData;
    private int _currentSection;

    /// <summary>
    /// Searches the scene on first access and caches the result; it searches again only while the
    /// cached reference is null.
    /// </summary>
    public static GameplaySceneInitializer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameplaySceneInitializer>();
            }

            return _instance;
        }
    }

    public GameObject Player => _playerData.gameObject;
    public CharacterDataController PlayerData => _playerData;

    public EventStage OnLevelLoad = new EventStage();
    private void Start()
    {
        OnLevelLoad.Invoke(LoadingManager.NextStage);
        BeginLevel();

        LevelManager levelManager = FindObjectOfType<LevelManager>();
        // The mode is tested on the stage selected before this line; in story mode that stage is
        // then replaced by the scene LevelManager's StageData.
        if(GlobalStatsManager.SelectedStage.GameMode == EGameMode.story)
        {
            GlobalStatsManager.SelectedStage = levelManager.StageData;
        }
    }

    public void BeginLevel()
    {
        for (int i = 0; i < LoadingManager.NextStage.LevelSections.Count; i++)
        {

            GameObject _section = Instantiate(LoadingManager.NextStage.LevelSections[i]);
            // Sections sit 100 units apart on x: section 0 keeps its prefab position, and section
            // 2 moves 200 to the right.
            _section.transform.position += Vector3.right * 100f * i;
            _sections.Add(_section.transform.GetComponentInChildren<SectionManager>());
        }
        CreateNavmesh();

        // Must follow the section loop, which supplies the start position; the camera and
        // LevelManager calls need _playerData and so come after it.
        InitializePlayer();
        _camera.SetTarget(_playerData.transform);
        _camera.TeleportToTarget();


        _levelManager.Initialize(_playerData.gameObject, _sections);

        FindObjectOfType<GameUIManager>().SetPlayer(_playerData.gameObject);
        GlobalLootManager.Initialize();

        MusicManager.Instance.PlayMusic(SoundConfiguration.Area1Music);

        if (GlobalStatsManager.SelectedStage.GameMode == EGameMode.boss)
        {
            StartCoroutine(OpenCamera());
        }
    }

    /// <summary>
    /// Waits 3 seconds, then sets the camera size to 4.5; started only for boss stages.
    /// </summary>
    private IEnumerator OpenCamera()
    {
        yield return new WaitForSeconds(3);
        _camera.SetSize(4.5f);
    }

    /// <summary>
    /// The saved loadout is copied into PlayerStats before the character loads and the weapon at
    /// EquipedWeaponIndex is equipped; the defeat and game-end handlers are attached last.
    /// Subclasses may override this.
    /// </summary>
    protected virtual void InitializePlayer()
    {
        GameObject player = Instantiate(_playerPrefab);
        _playerData = player.GetComponent<CharacterDataController>();
        _playerData.transform.position = _sections[_currentSection].PlayerStartPosition;
        GlobalStatsManager.PlayerStats.EquipedWeapons = GlobalStatsManager.PlayerSave.Loadout;
        _playerData.LoadCharacter(GlobalStatsManager.SelectedCharacter);
        _playerData.Animation.SetAnimator(GlobalStatsManager.SelectedCharacter);
        _playerData.Weapons.EquipWeapon(GlobalStatsManager.PlayerStats.EquipedWeaponIndex);
        _playerData.Stats.OnFinishDeathAnimation.AddListener(OnPlayerDefeatedRoutine);

        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<MessageTypes.OnGameEnd>(OnGameEndRoutine);
    }

    /// <summary>
    /// Bakes from temporary geometry: one background model per section spanning the bounds of its
    /// cliff and fence tiles, plus one element per occupied tile. Without a NavMeshSurface in the
    /// scene it logs an error and bakes nothing.
    /// </summary>
    private void CreateNavmesh()
    {

        NavMeshSurface _surface = FindObjectOfType<NavMeshSurface>();
        if (_surface == null)
        {
            Debug.LogError("No object containing NavMeshSurface component found!");
            return;
        }
        List<GameObject> _navmeshElementsToDestroy = new List<GameObject>();
        for (int s = 0; s < _sections.Count; s++)
        {
            Tilemap[] _basemaps = _sections[s].transform.parent.GetComponentsInChildren<Tilemap>();
            GameObject _backgroundModel = Instantiate(_navmeshBackgroundModel, _surface.transform);
            _navmeshElementsToDestroy.Add(_backgroundModel);
            // Offset of the section's Grid from the section root, added to every tile position
            // below.
            Vector3 gridOffset = _sections[s].transform.parent.GetComponentInChildren<Grid>().transform.position - _sections[s].transform.parent.position;
            float _minX = 100000;
            float _maxX = -1000000;
            float _minY = 100000;
            float _maxY = -1000000;
            for (int tileMap = 0; tileMap < _basemaps.Length; tileMap++)
            {
                // Only tilemaps named exactly CliffCap, CliffWalls or Fences add elements and
                // bounds.
                if (_basemaps[tileMap].name == "CliffCap" || _basemaps[tileMap].name == "CliffWalls" || _basemaps[tileMap].name == "Fences")
                {

                    for (int y = _basemaps[tileMap].cellBounds.yMin; y < _basemaps[tileMap].cellBounds.yMax; y++)
                    {
                        for (int x = _basemaps[tileMap].cellBounds.xMin; x < _basemaps[tileMap].cellBounds.xMax; x++)
                        {
                            Vector3Int _tileVector = new Vector3Int(x, y, 0);
                            if (_basemaps[tileMap].HasTile(_tileVector))
                            {
                                // Cells are scaled by the element model's x scale: at scale 0.5,
                                // cell (4, 2) lands at (2, 1) plus the offsets.
                                Vector3 _navmeshElementPos = gridOffset + _basemaps[tileMap].transform.position + new Vector3(x, y, 0) * _navMeshElementModel.transform.localScale.x;
                                if (_navmeshElementPos.x < _minX)
                                {
                                    _minX = _navmeshElementPos.x;
                                }
                                if (_navmeshElementPos.x > _maxX)
                                {
                                    _maxX = _navmeshElementPos.x;
                                }
                                if (_navmeshElementPos.y < _minY)
                                {
                                    _minY = _navmeshElementPos.y;
                                }
                                if (_navmeshElementPos.y > _maxY)
                                {
                                    _maxY = _navmeshElementPos.y;
                                }

                                GameObject _navmeshElement = Instantiate(_navMeshElementModel, _navmeshElementPos, Quaternion.identity);
                                _navmeshElementsToDestroy.Add(_navmeshElement);
                            }
                        }
                    }
                }
            }
            // Width goes on local x and height on local z. Example: x from 0 to 10 and y from -2
            // to 4 give scale (10, 1, 6).
            _backgroundModel.transform.localScale = new Vector3(_maxX - _minX, 1, _maxY - _minY);
            // Centres the model on the bounds; with the numbers above, x = 10 - 5 = 5 and y = 4 -
            // 3 = 1.
            _backgroundModel.transform.position = new Vector3(_maxX, _maxY, 0) - new Vector3(_backgroundModel.transform.localScale.x / 2, _backgroundModel.transform.localScale.z / 2, 0);
        }
        _surface.BuildNavMesh();
        _surface.navMeshData.name = SceneManager.GetActiveScene().name + "_NavMesh";
        // The helper objects are removed after the bake; the baked data stays on the surface.
        for (int i = 0; i < _navmeshElementsToDestroy.Count; i++)
        {
            Destroy(_navmeshElementsToDestroy[i]);
        }

    }

    /// <summary>
    /// Marks a win, shows the win prefab after 1 second, and reports success only when the last
    /// cleared stage is two above the current analytics id, for example 7 against 5.
    /// </summary>
    private void OnGameEndRoutine(MessageTypes.OnGameEnd message)
    {
        EndGameSceneManager._playerWon = true;
        StartCoroutine(EndGameRoutine(1));
        int _lastCleared = GlobalStatsManager.GetLastClearedStage();
        int _cLevelId = GlobalStatsManager.GetAnalyticsCurrentLevelId();



        if (_lastCleared - 2 == _cLevelId)
        {
            GlobalAnalyticsManager.LevelSuccess(GlobalStatsManager.GetAnalyticsCurrentLevelId(), GlobalStatsManager.SelectedStage.GameMode);
        }
    }

    private void OnPlayerDefeatedRoutine()
    {
        EndGameSceneManager._playerWon = false;
        StartCoroutine(EndGameRoutine(3));
    }

    private IEnumerator EndGameRoutine(int waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // The prefab follows the static flag as it stands when the wait ends, not when the routine
        // started.
        Instantiate(EndGameSceneManager._playerWon ? _endGamePrefab : _playerLostPrefab);


        int _lastCleared = GlobalStatsManager.GetLastClearedStage();
        int _cLevelId = GlobalStatsManager.GetAnalyticsCurrentLevelId();
        // Failure is reported only on a defeat, when the last cleared stage is exactly one above
        // the current analytics level id.
        if (!EndGameSceneManager._playerWon && _lastCleared - 1 == _cLevelId)
        {
            GlobalAnalyticsManager.LevelFail(GlobalStatsManager.GetAnalyticsCurrentLevelId(), GlobalStatsManager.SelectedStage.GameMode);
        }
    }
}
