/*
 * Runs a final boss as a loop of scripted actions grouped into health-gated stages. Start builds
 * one runtime weapon per element, pools their enemy projectiles and launches the first action.
 * Every action routine ends by calling EndAction, which advances the index and dispatches the next
 * routine through StartAction. ExecuteActionRoutine keeps a single routine alive in _currentState,
 * so TakeHit can interrupt any action with a stage change or the death routine. Movement switches
 * between the NavMeshAgent for walking and the Rigidbody2D for dashing, and the current element
 * selects the weapon, spawn sets and particle each action uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

public class BossAIFinalBoss : WeaponsController
{
    /// <summary>
    /// Shared spawn helper; SpawnRoutine passes it the current element's enemy sets, and
    /// OnDrawGizmos uses it to draw the spawn area.
    /// </summary>
    [SerializeField] private BossBaseAction _base = new BossBaseAction();

    [Header("Boss references")]
    [SerializeField] private StatsController _stats;
    [SerializeField] private LootDropBehaviour _drop;
    [SerializeField] private NavMeshAgent _navmeshAgent;
    [SerializeField] private Rigidbody2D _rigidbody;

    [Header("Boss properties")]
    [SerializeField] private LayerMask _levelMask;
    [SerializeField] private LayerMask _playerMask;
    [SerializeField] private Transform[] _customShotOrigins;
    /// <summary>
    /// Searched by element through GetElement; Start rebuilds each entry's runtime weapon before
    /// any shot reads it.
    /// </summary>
    [SerializeField] private List<ElementConfiguration> _elements;
    [SerializeField] private Transform _effectPoint;
    /// <summary>
    /// Chooses which entry of _elements supplies shots, spawns and particles; only the
    /// change-element action sets it.
    /// </summary>
    [SerializeField] private EElement _currentElement;

    [Header("Physics")]
    [SerializeField] private float _reflectionRaySize = 0.75f;
    [SerializeField] private float _reflectionRadius = 0.75f;

    [Header("Stages")]
    [SerializeField] private float _deathTime = 2f;
    [SerializeField] private float _changeStateLoopTime = 5f;
    [SerializeField] private float _changeStateEndTime = 2f;
    /// <summary>
    /// Ordered stages; the stage index only ever increases by one per stage change, so the stages
    /// run once each in list order.
    /// </summary>
    [SerializeField, HideInInspector] private List<FinalBossStage> _stages = new List<FinalBossStage>();

    /// <summary>
    /// Both index the lists directly; CurrentAction is only read after NextAction has moved the
    /// action index off -1.
    /// </summary>
    private FinalBossStage CurrentStage => _stages[_currentStageIndex];
    private FinalBossAction CurrentAction => CurrentStage.Actions[_currentActionIndex];

    public int CurrentStageIndex => _currentStageIndex;
    public int CurrentActionIndex => _currentActionIndex;

    private const string IDLE_ANIMATION = "Idle";
    private const string WALK_ANIMATION = "Walk";
    private const string CHANGE_ELEMENT = "ChangeElement";
    private const string SPAWN_ANIMATION = "Spawn";

    private const string MULT_DASH_START = "MultipleDashStart";
    private const string MULT_DASH_LOOP = "MultipleDashLoop";
    private const string MULT_DASH_END = "MultipleDashEnd";

    private const string SPIN_START = "SpinStart";
    private const string SPIN_SHOT = "SpinShot";
    private const string SPIN_END = "SpinEnd";

    private const string ARMOR_CYCLE_START = "ArmorCyclePrepareShot";
    private const string ARMOR_CYCLE_SHOT = "ArmorCycleShot";
    private const string ARMOR_CYCLE_END = "ArmorCycleEnd";

    private const string CHANGE_STAGE_LOOP = "ChangeStageLoop";
    private const string CHANGE_STAGE_END = "ChangeStageEnd";

    private const string DEATH = "Death";

    /// <summary>
    /// The single running action coroutine; ExecuteActionRoutine replaces it so two actions never
    /// run together.
    /// </summary>
    private Coroutine _currentState;

    private int _currentStageIndex;
    private int _currentActionIndex;

    private LevelManager _levelManager;

    /// <summary>
    /// Heading of the previous walk; it stays zero until the first walk, which turns off the
    /// 45-degree rejection for that first pick.
    /// </summary>
    private Vector3 _lastWalkDirection;
    private void Start()
    {
        // Loads the character sheet into the data controller before weapons are prepared and the
        // first action starts.
        _data.LoadCharacter(_data.DefaultCharacter);

        List<GameObject> projectilePrefabs = new List<GameObject>();
        foreach (ElementConfiguration config in _elements)
        {
            // Must run before RuntimeWeapon is read, because it builds the weapon instance that
            // the shot routines fire with.
            config.SetRuntimeWeapon();
            if (config.RuntimeWeapon.Sheet.WeaponData.EnemyProjectile)
            {
                // Elements that share a projectile prefab get one pool between them, not one each.
                if (!projectilePrefabs.Contains(config.RuntimeWeapon.Sheet.WeaponData.EnemyProjectile))
                    projectilePrefabs.Add(config.RuntimeWeapon.Sheet.WeaponData.EnemyProjectile);
            }
        }
        // Pre-fills ten instances of each distinct prefab so Shot can take projectiles from the
        // pool.
        for (int i = 0; i < projectilePrefabs.Count; i++) ProjectilesManager.Instance.InitializePool(projectilePrefabs[i], 10);

        // Both indices start at zero, so the first action of the first stage runs without passing
        // through NextAction.
        StartAction();
        // Opening the portal hangs on the stats death event, apart from DeathRoutine, which only
        // plays the animation.
        _stats.OnDeath.AddListener(() => 
        {
            FindObjectOfType<LevelManager>().ActivatePortalForBossDefeated();
        });
    }

    public override void OnLoadCharacter(CharacterSheet character)
    {
        for (int i = 0; i < character.StartEquipedWeapons.Count; i++)
            _equipedWeapons.Add(new RuntimeWeapon(character.StartEquipedWeapons[i]));
        _loadedCharacter = true;
        // Keeps the agent from turning the transform while it walks.
        _navmeshAgent.updateRotation = false;
        // Cached for the player's position, which the dash, spin and armor-cycle routines aim at.
        _levelManager = FindObjectOfType<LevelManager>();
    }

    /// <summary>
    /// Every action, stage change and death starts here: movement halts, then the running routine
    /// is stopped, so it never reaches its EndAction and cannot start a second chain.
    /// </summary>
    private void ExecuteActionRoutine(IEnumerator enumerator)
    {
        StopMovement();
        if (_currentState != null) StopCoroutine(_currentState);
        _currentState = StartCoroutine(enumerator);
    }

    private void StopMovement()
    {
        _rigidbody.velocity = Vector2.zero;
        // The agent is disabled while the Rigidbody drives a dash, so its destination and velocity
        // are only reset when it is enabled.
        if (_navmeshAgent.enabled)
        {
            _navmeshAgent.SetDestination(_transform.position);
            _navmeshAgent.velocity = Vector3.zero;
        }
    }

    public void TakeHit(float percentage)
    {
        // With the current stage at 0.6 and health at 0.55, NextStage runs and the stage index
        // advances, so later hits compare against the next stage's threshold; zero health skips
        // this and starts DeathRoutine instead.
        if(_stats.HealthPercentage > 0f && _stats.HealthPercentage < CurrentStage.HealthPercentage)
            NextStage();
        if (_stats.HealthPercentage <= 0f)
            ExecuteActionRoutine(DeathRoutine(_deathTime));
    }

    private void NextStage()
    {
        // The drop is decided by the stage being left, read before ChangeStageRoutine advances the
        // index.
        if(CurrentStage.DropOnChangeState) DropStuff();
        ExecuteActionRoutine(ChangeStageRoutine(_changeStateLoopTime, _changeStateEndTime));
    }

    private void DropStuff()
    {
        _drop.DropSpecial();
    }

    #region Actions
    private IEnumerator ChangeElementRoutine(FinalBossAction action)
    {
        // Set before the wait, so the particle and all later shots use the new element.
        _currentElement = action.Element;
        PlayAnimation(CHANGE_ELEMENT);

        yield return new WaitForSeconds(action.AntecipationTime);
        CreateFX(_effectPoint.position, GetElement(_currentElement).ChangeStageParticle);
        yield return new WaitForSeconds(action.EndTime);

        EndAction();
    }

    private IEnumerator WalkRoutine(FinalBossAction action)
    {
        PlayAnimation(WALK_ANIMATION);
        ActivateNavmeshAgent();

        // Defaults to the current position: if all five tries are rejected, the agent is sent
        // where it already stands and the wait loop below ends at once.
        Vector3 targetPoint = _transform.position;
        Vector2 chosenDirection = Vector2.zero;
        for (int i = 0; i < 5; i++)
        {
            chosenDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            // Rejects a direction within 45 degrees of the last walk, so consecutive walks turn
            // away from each other.
            if(_lastWalkDirection != Vector3.zero && Vector3.Angle(chosenDirection, _lastWalkDirection) < 45f) continue;
            // Distance lies between half of Range and all of it, and the ray reaches two units
            // further so a wall just past the target is also found; with Range 8 and distance 6
            // the ray is 8 long.
            float distance = Random.Range(action.Range/2f, action.Range);
            RaycastHit2D cast = Physics2D.Raycast(_transform.position, chosenDirection, distance+2, _levelMask);
            if (cast.collider != null)
            {
                // A wall closer than five units rejects the direction; otherwise the target sits
                // one unit before the hit, since chosenDirection is normalized.
                if(Vector3.Distance(cast.point, _transform.position) < 5f) continue;
                targetPoint = cast.point-chosenDirection;
                Debug.DrawRay(targetPoint, Vector3.forward, Color.red, 1f);
                Debug.DrawLine(_transform.position, targetPoint, Color.red, 1f);
            }
            else
            {
                targetPoint = (Vector2)_transform.position + chosenDirection * distance;
                Debug.DrawRay(targetPoint, Vector3.forward, Color.blue, 1f);
                Debug.DrawLine(_transform.position, targetPoint, Color.blue, 1f);
            }
            _lastWalkDirection = chosenDirection;
            break;
        }
        // The 2D results carry z zero, so z is restored to keep the destination on the boss's
        // plane.
        targetPoint.z = _transform.position.z;
        
        _navmeshAgent.SetDestination(targetPoint);

        // For the first 30 frames the loop only waits for arrival within 0.1; after that it also
        // ends once the agent's speed drops under 0.5, so a blocked walk does not hold the action
        // forever.
        int checkSpeed = 30;
        while (BlitzHelpers.GetDistance(_transform.position, targetPoint) > 0.1f)
        {
            checkSpeed--;
            if (checkSpeed <= 0)
            {
                if (_navmeshAgent.velocity.magnitude < 0.5f) break;
            }
            yield return null;
        }
        
        PlayAnimation(IDLE_ANIMATION);
        StopMovement();
        EndAction();
    }

    private void ActivateRigidbody()
    {
        // Only one of the Rigidbody and the agent is active at a time: the dash needs the
        // Rigidbody and walking needs the agent.
        _rigidbody.simulated = true;
        _navmeshAgent.enabled = false;
    }

    private void ActivateNavmeshAgent()
    {
        _rigidbody.simulated = false;
        _navmeshAgent.enabled = true;
    }
    
    private IEnumerator SpawnRoutine(FinalBossAction action)
    {
        PlayAnimation(SPAWN_ANIMATION);
        yield return new WaitForSeconds(action.AntecipationTime);
        // Spawns around the boss from the current element's enemy sets, not from the sets
        // serialized in _base.
        _base.Spawn(this, GetElement(_currentElement).EnemiesSets, transform.position);
        yield return new WaitForSeconds(action.ActionTime);
        EndAction();
    }

    private IEnumerator IdleRoutine(FinalBossAction action)
    {
        PlayAnimation(IDLE_ANIMATION);
        yield return new WaitForSeconds(action.ActionTime);
        EndAction();
    }

    private void Update()
    {
    }

    private IEnumerator MultipleDashRoutine(FinalBossAction action)
    {
        ActivateRigidbody();
        PlayAnimation(MULT_DASH_START);
        yield return new WaitForSeconds(action.AntecipationTime);
        PlayAnimation(MULT_DASH_LOOP);

        // The first heading aims at the player as they stand when the anticipation ends; later
        // headings change only by reflecting off walls.
        Vector3 toPlayer = _levelManager.Player.transform.position - _transform.position;
        Vector3 moveDirec = toPlayer.normalized;
        _rigidbody.velocity = moveDirec * action.Speed;
        // Each pass ends when a wall is found ahead, so Bounces counts reflections; with zero the
        // boss stops right after launch.
        for(int i = 0; i < action.Bounces; i++)
        {
            RaycastHit2D cast;
            // The player is hit at most once per pass.
            bool hitPlayer = false;
            while (true)
            {
                // Checked every frame while the Rigidbody carries the boss; damage needs a
                // registered hit collider and free invulnerability.
                RaycastHit2D enemyCast = Physics2D.CircleCast(_transform.position, _reflectionRadius, moveDirec, _reflectionRaySize, _playerMask);
                if (enemyCast.collider != null)
                {
                    HitCollider enemyStats = CollisionSystem.Instance.GetHitCollider(enemyCast.collider);
                    if (!hitPlayer && enemyStats != null && enemyStats.Stats.Invulnerable.Free)
                    {
                        hitPlayer = true;
                        DamageInfo dmgInfo = new DamageInfo(action.Damage, 1f, false, false, 1f, 0, 0, false, _currentElement, action.KnockbackForce);
                        // The source is the boss position, and the last argument points from the
                        // player toward the boss.
                        enemyStats.Stats.TakeDamage(dmgInfo, _transform.position, (_transform.position - enemyCast.transform.position));
                    }
                }
                Debug.DrawRay(_transform.position, moveDirec * _reflectionRaySize);
                cast = Physics2D.CircleCast(_transform.position, _reflectionRadius, moveDirec, _reflectionRaySize, _levelMask);
                if (cast.collider != null)
                {
                    // Reflecting across the wall normal gives the new heading; the velocity is
                    // reassigned after the loop exits.
                    moveDirec = Vector2.Reflect(moveDirec, cast.normal);
                    break;
                }
                else
                {
                    yield return null;
                }
            }
            _rigidbody.velocity = moveDirec * action.Speed;
        }
        // After the last bounce the boss halts and hands movement back to the agent before the end
        // delay.
        StopMovement();
        PlayAnimation(MULT_DASH_END);
        ActivateNavmeshAgent();
        yield return new WaitForSeconds(action.EndTime);

        EndAction();
    }

    private IEnumerator SpinRoutine(FinalBossAction action)
    {
        PlayAnimation(SPIN_START);
        yield return new WaitForSeconds(action.AntecipationTime);
        // Fires a fan of ShotCount shots across Angle from the first shot origin: the aim is
        // turned back by half of Angle, then turned one step before each shot, so with Angle 90
        // and ShotCount 3 the step is 30 and shots leave at -15, 15 and 45 from the player
        // direction.
        Vector2 shotDirection = (Vector2)_levelManager.Player.transform.position - (Vector2)_customShotOrigins[0].position;
        float incrementAngle = action.Angle / action.ShotCount;
        shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, -action.Angle/2f);
        for (int i = 0; i < action.ShotCount; i++)
        {
            shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, incrementAngle);
            Debug.DrawRay(transform.position, shotDirection * 10f, Color.red, 0.5f);
            // PlayAnimation restarts the shot animation from its start for each shot.
            PlayAnimation(SPIN_SHOT);
            // The projectile starts one unit out from the origin along the shot direction.
            Shot(GetElement(_currentElement).RuntimeWeapon.Sheet.WeaponData.EnemyProjectile, shotDirection, GetElement(_currentElement).RuntimeWeapon,
                _customShotOrigins[0].position + (Vector3)(shotDirection.normalized * 1f));
            yield return new WaitForSeconds(action.ShotInterval);
        }
        PlayAnimation(SPIN_END);
        yield return new WaitForSeconds(action.EndTime);

        EndAction();
    }

    private IEnumerator ArmorCycleRoutine(FinalBossAction action)
    {
        PlayAnimation(ARMOR_CYCLE_START);
        yield return new WaitForSeconds(action.AntecipationTime);
        for (int i = 0; i < action.ShotCount; i++)
        {
            PlayAnimation(ARMOR_CYCLE_SHOT);
            // The aim is recomputed for each shot, so every shot follows the player's current
            // position.
            Vector2 shotDirection = (Vector2)_levelManager.Player.transform.position - (Vector2)_customShotOrigins[0].position;
            Shot(GetElement(_currentElement).RuntimeWeapon.Sheet.WeaponData.EnemyProjectile, shotDirection, GetElement(_currentElement).RuntimeWeapon, 
                _customShotOrigins[0].position + (Vector3)(shotDirection.normalized * 1f));
            yield return new WaitForSeconds(action.ShotInterval);
        }
        PlayAnimation(ARMOR_CYCLE_END);
        yield return new WaitForSeconds(action.EndTime);

        EndAction();
    }

    private void Shot(GameObject shotPrefab, Vector3 direction, RuntimeWeapon weapon, Vector3 shotPoint)
    {
        // Projectiles come from the pools filled in Start; the listener returns each one to the
        // pool for its prefab when its behaviour finishes.
        GameObject projectileObject = ProjectilesManager.Instance.GetProjectile(shotPrefab);
        ProjectileBase projectile = projectileObject.GetComponent<ProjectileBase>();
        projectile.onFinishBehaviour.AddListener((go) =>
        {
            ProjectilesManager.Instance.ReleaseProjectile(shotPrefab, go);
        });

        // Detached and activated before StartBehaviour receives the weapon damage, start point and
        // direction.
        projectile.transform.parent = null;
        projectile.gameObject.SetActive(true);
        DamageInfo dmgInfo = new DamageInfo(weapon, false, false, false);
        projectile.StartBehaviour(dmgInfo, shotPoint, direction);
    }

    #endregion
    private IEnumerator ChangeStageRoutine(float loopTime, float endTime)
    {
        StopMovement();
        // The stage advances first; -1 makes the closing EndAction start the new stage at its
        // first action.
        _currentStageIndex++;
        _currentActionIndex = -1;
        // Damage is blocked under the ChangeStage key through both animations and released just
        // before the next action.
        _data.CanTakeDamage.Block("ChangeStage");
        PlayAnimation(CHANGE_STAGE_LOOP);
        yield return new WaitForSeconds(loopTime);
        PlayAnimation(CHANGE_STAGE_END);
        yield return new WaitForSeconds(endTime);
        _data.CanTakeDamage.Release("ChangeStage");

        EndAction();
    }

    /// <summary>
    /// Plays the death animation and finishes without EndAction, so no further action starts.
    /// </summary>
    private IEnumerator DeathRoutine(float deathTime)
    {
        PlayAnimation(DEATH);
        yield return new WaitForSeconds(deathTime);

    }

    private void NextAction()
    {
        // -1 only follows a stage change; otherwise the index wraps, so with three actions index 2
        // becomes Repeat(3, 3) = 0.
        if (_currentActionIndex == -1) _currentActionIndex = 0;
        else _currentActionIndex = (int)Mathf.Repeat(_currentActionIndex + 1, CurrentStage.Actions.Count);
        StartAction();

    }

    private void StartAction()
    {
        // Each action type maps to one routine; a value with no case starts nothing.
        switch (CurrentAction.Action)
        {
            case EFinalBossActions.idle:
                ExecuteActionRoutine(IdleRoutine(CurrentAction));
                break;
            case EFinalBossActions.changeElement:
                ExecuteActionRoutine(ChangeElementRoutine(CurrentAction));
                break;
            case EFinalBossActions.armorCycle:
                ExecuteActionRoutine(ArmorCycleRoutine(CurrentAction));
                break;
            case EFinalBossActions.spin:
                ExecuteActionRoutine(SpinRoutine(CurrentAction));
                break;
            case EFinalBossActions.dash:
                ExecuteActionRoutine(MultipleDashRoutine(CurrentAction));
                break;
            case EFinalBossActions.spawn:
                ExecuteActionRoutine(SpawnRoutine(CurrentAction));
                break;
            case EFinalBossActions.walk:
                ExecuteActionRoutine(WalkRoutine(CurrentAction));
                break;
        }
    }

    /// <summary>
    /// The single exit every action routine calls to chain into the next action.
    /// </summary>
    private void EndAction()
    {
        NextAction();
    }

    private void PlayAnimation(string aName)
    {
        // Layer 0 at normalized time 0, so a state that is already playing restarts from its
        // beginning.
        _animator.Play(aName, 0, 0);
    }

    private void CreateFX(Vector3 point, GameObject fxObj)
    {
        // Instantiated with no rotation and not destroyed here.
        Instantiate(fxObj, point, Quaternion.identity);
    }

    /// <summary>
    /// Linear search returning the first configuration with the element, or null when none matches.
    /// </summary>
    private ElementConfiguration GetElement(EElement element)
    {
        for (int i = 0; i < _elements.Count; i++)
        {
            if (_elements[i].Element == element)
                return _elements[i];
        }
        return null;
    }
    
    private void OnDrawGizmos()
    {
        _base.DrawGizmos();
    }
}

/// <summary>
/// The boss leaves a stage once health falls below its HealthPercentage, optionally dropping loot,
/// and its Actions repeat in order until then.
/// </summary>
[System.Serializable]
public class FinalBossStage
{
    [SerializeField] private bool _dropOnChangeState;
    [SerializeField] private float _healthPercentage;
    [SerializeField] private List<FinalBossAction> _actions;

    public bool DropOnChangeState => _dropOnChangeState;
    public float HealthPercentage => _healthPercentage;
    public List<FinalBossAction> Actions => _actions;
}

/// <summary>
/// Parameters for all action types; each routine reads only its own, for example Bounces, Speed,
/// Damage and KnockbackForce for the dash, Angle, ShotCount and ShotInterval for spin, Range for
/// walk and Element for change-element.
/// </summary>
[System.Serializable]
public class FinalBossAction
{
    [SerializeField] private bool _needToMoveUp;
    [SerializeField] private bool _needToMoveDown;
    [SerializeField] private bool _needToDelete;
    [SerializeField] private EFinalBossActions _action;
    [SerializeField] private EElement _element;
    [SerializeField] private float _antecipationTime;
    [SerializeField] private float _actionTime;
    [SerializeField] private float _endTime;
    [SerializeField] private int _bounces;
    [SerializeField] private float _speed;
    [SerializeField] private float _range;
    [SerializeField] private float _knockbackForce;
    [SerializeField] private int _damage;
    [SerializeField] private float _angle;
    [SerializeField] private float _shotInterval;
    [SerializeField] private int _shotCount;

    public EFinalBossActions Action => _action;
    public EElement Element => _element;
    public float AntecipationTime => _antecipationTime;
    public float ActionTime => _actionTime;
    public int Bounces => _bounces;
    public float Speed => _speed;
    public float EndTime => _endTime;
    public float KnockbackForce => _knockbackForce;
    public int Damage => _damage;
    public float Angle => _angle;
    public int ShotCount => _shotCount;
    public float ShotInterval => _shotInterval;
    public float Range => _range;
}

/// <summary>
/// Per-element data: the particle for an element change, the weapon sheet that shots use, and the
/// enemy sets for spawn actions.
/// </summary>
[System.Serializable]
public class ElementConfiguration
{
    [SerializeField] private EElement _element;
    [SerializeField] private GameObject _changeStageParticle;
    [SerializeField] private WeaponSheet _weapon;
    [SerializeField] private RuntimeWeapon _runtimeWeapon;
    [SerializeField] private List<EnemySet> _enemiesSets;

    public GameObject ChangeStageParticle => _changeStageParticle;
    public EElement Element => _element;
    public List<EnemySet> EnemiesSets => _enemiesSets;
    public RuntimeWeapon RuntimeWeapon => _runtimeWeapon;

    public void SetRuntimeWeapon()
    {
        // Replaces the serialized runtime weapon with a new one built from the sheet.
        _runtimeWeapon = new RuntimeWeapon(_weapon);
    }
}
