/*
 * Runs the boss as a three-state machine stepped from Update. Attack drains energy while firing a
 * random number of default attacks and sliding sideways now and then. Idle drains energy more
 * slowly and opens the armor to damage for _idleDuration seconds. Defense turns off the collider,
 * spawns an enemy wave and regenerates energy until the bar is full. Energy drains only while the
 * armor is intact, so after TakeHit breaks it the boss alternates between attack and idle.
 */
using System;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Handles Boss states; defense/attack
/// </summary>
public class BossAIController : MonoBehaviour
{
    #region State description and variables

    /// <summary>
    /// Arrival distance for ProcessMovement. Each 0.3 lerp step leaves 70% of the gap, so an 8-unit
    /// gap, the widest Move can produce, closes to 0.001 in about 26 frames.
    /// </summary>
    public const float movementPrecision = 0.001f;

    [Header("Component References")]
    [SerializeField] private BossWeaponsController _bossWeaponsController;
    [SerializeField] private StatsController _statsController;
    [SerializeField] private Animator _bossAnimator;
    [SerializeField] private UnityEngine.UI.Image _energyBar;
    [SerializeField] private LevelLootManager _levelLootManager;
    [SerializeField] private Collider2D _collider2D;
    [Header("Asset References")]
    [SerializeField] private WeaponSheet _noArmorRightWeapon;
    [SerializeField] private WeaponSheet _noArmorLeftWeapon;
    [SerializeField] private List<EnemySet> _enemiesSets;
    [SerializeField] private List<Vector3> _enemySpawnPoints;
    [SerializeField] private EffectData _enemySpawnFX;
    [SerializeField] private ParticleEffectController _armorPartialBreakFX;

    [Header("Boss Death VFX Fields")]
    [SerializeField] private Transform _deathExplosionPivot;
    [SerializeField] private Transform _deathArmorBreakPivot;
    [SerializeField] private EffectData _deathExplosionFX;
    [SerializeField] private EffectData _deathArmorBreakFX;

    /// <summary>
    /// Attack drains 2 energy per second, idle a third of that, and defense regains 0.5. A full bar
    /// of 20 empties in 10 s of attack and refills from zero in 40 s of defense.
    /// </summary>
    private float _energyDecayPerSecond = 2f;
    private float _energyRegenPerSecond = 0.5f;

    [SerializeField] private float _movementCooldown = 7f;
    
    [SerializeField] private float _idleDuration = 5f;

    private int _maxAttacksPerState = 3;

    [Header("Local Fields")]
    [SerializeField] private EBossState _currentState;

    private float _maxEnergy = 20;
    private float _currentEnergy = 20;

    private int _currentAttacksMax = 3;
    private int _currentAttacksCount = 2;

    private float _idleDurationCount;

    private Vector2 _targetPosition;

    private float _movementCount;
    private bool _moving;

    private Vector2 _startingPosition;

    private int _enemySetIndex;
    private Transform _transform;

    /// <summary>
    /// The two lists are used by index. _enemiesSpawnPosition holds one position per enemy of the
    /// chosen set, and _currentSpawnedEnemies holds the StatsController of each enemy spawned from
    /// it.
    /// </summary>
    private List<StatsController> _currentSpawnedEnemies = new List<StatsController>();
    private List<Vector3> _enemiesSpawnPosition = new List<Vector3>();

    /// <summary>
    /// Cleared by the first armor break in TakeHit and never set back here. While it is false,
    /// attack and idle stop draining energy.
    /// </summary>
    public bool intactArmor = true;

    #endregion

    #region Initialization

    private void Start()
    {
        _transform = transform;

        _startingPosition = _transform.localPosition;

        CharacterInitializationRoutine();

        ChangeState(EBossState.attack);

        _bossAnimator.SetBool("armored", true);
        // LevelManager is looked up only when the boss dies, and the exit portal opens then. A dead
        // boss stops its state machine.
        _statsController.OnDeath.AddListener(() => {FindObjectOfType<LevelManager>().ActivatePortalForBossDefeated(); GlobalStatsManager.LevelCompleted(); enabled = false;});
    }
    #endregion

    #region Update logic

    private void Update()
    {
        switch (_currentState)
        {
            case EBossState.defense:
                UpdateDefenseState();
                break;
            case EBossState.attack:
                UpdateAttackState();
                break;
            case EBossState.idle:
                UpdateIdleState();
                break;
            default:
                break;
        }

        // Movement runs outside the state switch, so a slide started in attack finishes even after
        // the state changes.
        if (_moving)
        {
            ProcessMovement();
        }

        _energyBar.fillAmount = _currentEnergy / _maxEnergy;
    }

    private void UpdateDefenseState()
    {
        _currentEnergy += Time.deltaTime * _energyRegenPerSecond;

        if (_currentEnergy >= _maxEnergy)
        {
            _currentEnergy = _maxEnergy;

            ChangeState(EBossState.attack);

            return;
        }

        return;
    }

    private void UpdateIdleState()
    {
        if (intactArmor) _currentEnergy -= Time.deltaTime * _energyDecayPerSecond * 0.33f;

        // Energy at zero leads to defense only while armor remains. With ArmorPercentage at 0 the
        // state holds.
        if (_currentEnergy <= 0 && _statsController.ArmorPercentage > 0)
        {
            ChangeState(EBossState.defense);
            return;
        }

        _idleDurationCount += Time.deltaTime;

        if (_idleDurationCount >= _idleDuration)
        {
            ChangeState(EBossState.attack);
            return;
        }
    }

    private void UpdateAttackState()
    {
        if (intactArmor) _currentEnergy -= Time.deltaTime * _energyDecayPerSecond;

        if (_currentEnergy <= 0 && _statsController.ArmorPercentage > 0 )
        {
            ChangeState(EBossState.defense);
            return;
        }

        // The attack cap is tested on a ready frame, not right after firing. With a cap of 2,
        // attacks go out on two ready frames and the third ready frame switches to idle, so the
        // boss waits out one more cooldown before idling.
        if (_bossWeaponsController.DefaultAttackReady)
        {
            if (_currentAttacksCount >= _currentAttacksMax)
            {
                ChangeState(EBossState.idle);
                return;
            }

            _currentAttacksCount++;
            _bossWeaponsController.UseBossAttackDefault();
        }

        // The movement timer advances only in attack, so idle and defense pause the countdown to
        // the next slide. Move resets it.
        _movementCount += Time.deltaTime;

        if (_movementCount >= _movementCooldown)
        {
            Move();
        }
    }

    #endregion

    #region State functions

    /// <summary>
    /// Applies a state's entry actions once per transition, while Update runs the per-frame logic.
    /// The armor accepts damage only in idle, the collider is off only in defense, and entering
    /// defense starts the enemy wave.
    /// </summary>
    private void ChangeState(EBossState nextState)
    {
        _currentState = nextState;

        switch (_currentState)
        {
            case EBossState.defense:
                _bossAnimator.SetBool("attack", false);
                _statsController.armorMayTakeDamage = false;

                CalculateSpawnPositions();

                _collider2D.enabled = false;
                break;
            case EBossState.attack:
                _bossAnimator.SetBool("attack", true);
                _statsController.armorMayTakeDamage = false;

                // Integer Random.Range excludes its upper bound. With _maxAttacksPerState at 3 it
                // yields 1 or 2, which plus 1 gives a cap of 2 or 3 attacks.
                _currentAttacksMax = UnityEngine.Random.Range(1, _maxAttacksPerState) + 1;
                _currentAttacksCount = 0;

                _collider2D.enabled = true;
                break;
            case EBossState.idle:
                _bossAnimator.SetBool("attack", true);
                _statsController.armorMayTakeDamage = true;
                _idleDurationCount = 0;

                _collider2D.enabled = true;
                break;
            default:
                break;
        }
    }
    #endregion

    #region Boss initialization routines

    private void CharacterInitializationRoutine()
    {
        CharacterDataController characterData = GetComponent<CharacterDataController>();
        characterData.LoadCharacter(characterData.DefaultCharacter);

    }

    #endregion

    #region Boss actions functions

    private void Move()
    {
        // Random.value lies in [0, 1], so the x offset is within 4 units either side of the start.
        // A value of 0.75 gives start + (2, 0).
        _targetPosition = _startingPosition + Vector2.right * (UnityEngine.Random.value-0.5f) * 8;
        _movementCount = 0;
        _moving = true;
    }

    private void ProcessMovement()
    {
        _transform.localPosition = Vector2.Lerp(_transform.localPosition, _targetPosition, 0.3f);

        if ((((Vector2)_transform.localPosition) - _targetPosition).magnitude <= movementPrecision)
        {
            _moving = false;
        }
    }

    public void TakeHit(float damagePerCent)
    {
        // The first hit that finds armor at 0 while intactArmor is true breaks the armor: the boss
        // turns vulnerable, refills energy and swaps to the two no-armor weapons. That hit returns
        // before the hit trigger, and clearing intactArmor keeps the break from repeating.
        if (intactArmor && _statsController.ArmorPercentage <= 0)
        {
            _statsController.bossVulnerable = true;
            _currentEnergy = _maxEnergy;
            _bossWeaponsController.EquipedWeapons.Clear();
            _bossWeaponsController.EquipedWeapons.Add(new RuntimeWeapon(_noArmorRightWeapon));
            _bossWeaponsController.EquipedWeapons.Add(new RuntimeWeapon(_noArmorLeftWeapon));

            intactArmor = false;

            _bossAnimator.SetBool("armored", false);

            OneShotEffectParameters parameters = new OneShotEffectParameters(
                _transform,
                _armorPartialBreakFX.transform.position,
                _armorPartialBreakFX.transform.position,
                Quaternion.identity,
                -1);

            _armorPartialBreakFX.PlayEffect(parameters);

            return;
        }

        _bossAnimator.SetTrigger("hit");
    }

    public void TakeEnergyHit(float damage)
    {
        // damage is a fraction of the full bar, so 0.1 adds 0.1 × 20 = 2 energy. The total is
        // capped at _maxEnergy.
        _currentEnergy += damage * _maxEnergy;
        _currentEnergy = Mathf.Min(_currentEnergy, _maxEnergy);
    }
    

    #endregion

    #region Enemy Spawn functions

    public void CalculateSpawnPositions()
    {
        // Needs at least one enemy set, because Random.Range(0, 0) returns 0 and indexing an empty
        // list throws.
        _enemySetIndex = UnityEngine.Random.Range(0, _enemiesSets.Count);
        _enemiesSpawnPosition.Clear();

        for (int i = 0; i < _enemiesSets[_enemySetIndex].EnemyList.Count; i++)
        {
            float randomAngle = UnityEngine.Random.value * 2 * Mathf.PI;
            // Spawn points wrap with Mathf.Repeat, so 5 enemies over 3 points use points 0, 1, 2,
            // 0, 1. Each position is shifted by a random offset of radius 0.25.
            Vector2 spawnPosition = _startingPosition + (Vector2)_enemySpawnPoints[(int)Mathf.Repeat(i, _enemySpawnPoints.Count)] + new Vector2(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle)) * 0.25f;
            _enemiesSpawnPosition.Add(spawnPosition);

            OneShotEffectParameters parameters = new OneShotEffectParameters(
                _transform,
                _transform.InverseTransformPoint(spawnPosition),
                spawnPosition,
                Quaternion.identity,
                -1);

            EffectsManager.Instance.PlayEffect(_enemySpawnFX, parameters);
        }

        StartCoroutine(SpawnEnemiesWithDelay());
    }
    
    public void SpawnEnemies()
    {
        // The previous wave is destroyed first, so a new defense replaces that wave rather than
        // adding to it.
        for (int i = 0; i < _currentSpawnedEnemies.Count; i++)
        {
            Debug.Log(_currentSpawnedEnemies[i]);
            Destroy(_currentSpawnedEnemies[i].gameObject);
        }
        _currentSpawnedEnemies.Clear();

        // Relies on CalculateSpawnPositions having filled _enemiesSpawnPosition for the same
        // _enemySetIndex, with one entry per enemy.
        for (int i = 0; i < _enemiesSets[_enemySetIndex].EnemyList.Count; i++)
        {
            var go = Instantiate(_enemiesSets[_enemySetIndex].EnemyList[i].Prefab, _enemiesSpawnPosition[i], Quaternion.identity);
            _currentSpawnedEnemies.Add(go.GetComponent<StatsController>());
            Debug.Log(_currentSpawnedEnemies[i]);
            Destroy(_currentSpawnedEnemies[i].GetComponent<LootDropBehaviour>());
            _currentSpawnedEnemies[i].GetComponent<CharacterDataController>().LoadCharacter(_currentSpawnedEnemies[i].GetComponent<CharacterDataController>().DefaultCharacter);

        }
    }

    private IEnumerator SpawnEnemiesWithDelay()
    {
        yield return new WaitForSeconds(1.5f);
        SpawnEnemies();
    }
    #endregion

    #region FX Functionalities

    public void DeathRoutine()
    {
        OneShotEffectParameters deathExplosionFXParameters = new OneShotEffectParameters(
            this.transform,
            _deathExplosionPivot.localPosition,
            _deathExplosionPivot.position,
            Quaternion.identity,
            -1);

        EffectsManager.Instance.PlayEffect(_deathExplosionFX, deathExplosionFXParameters);

        OneShotEffectParameters deathArmorBreackFXParameters = new OneShotEffectParameters(
            this.transform,
            _deathArmorBreakPivot.localPosition,
            _deathArmorBreakPivot.position,
            Quaternion.identity,
            -1);

        EffectsManager.Instance.PlayEffect(_deathArmorBreakFX, deathArmorBreackFXParameters);
    }
    #endregion
}
