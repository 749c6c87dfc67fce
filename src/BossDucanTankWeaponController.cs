/*
 * Runs a tank boss's actions as one coroutine at a time, started through StartRoutine, with most
 * routines ending in OnEndAction. The animator is driven through bools, triggers and an integer
 * (Hidden, Broken, Idle, Shot, HandIndex) as well as direct state plays. An optional shield
 * instance is switched on by hiding and off by showing or changing stage. Hide blocks damage under
 * the ShowHide key and only a later Show action releases it, so the two actions work as a pair.
 * OnLoadCharacter must run first: it equips weapons, pools projectiles, hooks damage blinking and
 * creates the shield.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossDucanTankWeaponController : WeaponsController
{
    private const string ATTACK_1_START = "PrepareAttack1Start";
    private const string ATTACK_1_STARTLOOP = "PrepareAttack1Loop";
    private const string ATTACK_1_SHOT = "Attack1";
    private const string ATTACK_1_END = "Attack1End";

    private const string ATTACK_2_START = "PrepareAttack2Start";
    private const string ATTACK_2_STARTLOOP = "PrepareAttack2Loop";
    private const string ATTACK_2_SHOT = "Attack2Loop";
    private const string ATTACK_2_END = "Attack2End";

    private const string CHANGE_STATE = "ChangeState";
    private const string HIT = "Hit";
    private const string BROKEN = "Broken";

    private const string SPAWN = "Spawn";
    private const string IDLE = "Idle";
    private const string DEATH = "Death";
    private const string HIDE = "Hidden";
    private const string SHOW = "Show";
    private const string SHOWHIDEKEY = "ShowHide";
    private const string CHANGESTATEKEY = "ChangeState";

    [Header("Boss references")]
    [SerializeField] private Animator _bossAnimator;
    [SerializeField] private BossAIDucanTank _boss;
    [SerializeField] private StatsController _stats;

    [Header("Boss properties")]
    [SerializeField] private Transform _playerTransform;
    [SerializeField] private Transform[] _customShotOrigins;
    [SerializeField] private GameObject _shieldPrefab;
    [SerializeField] private Vector3 _shieldOffset;
    /// <summary>
    /// Animator of the shield instance created in OnLoadCharacter. It stays null when no shield
    /// prefab is set, which is why every use checks it.
    /// </summary>
    private Animator _shieldAnimator;
    [SerializeField] private float _speed = 5f;
    [SerializeField] private Rigidbody2D _rigidbody;
    [SerializeField] private SpriteBlinker _blinker;
    private Coroutine _currentRoutine;
    [SerializeField] private Transform _center;

    public override void OnLoadCharacter(CharacterSheet character)
    {
        for (int i = 0; i < character.StartEquipedWeapons.Count; i++)
        {
            _equipedWeapons.Add(new RuntimeWeapon(character.StartEquipedWeapons[i]));
        }

        List<GameObject> projectiles = new List<GameObject>();
        foreach (BossTankDucanStage stage in _boss.Stages)
        {
            foreach (BossAIDucanTankProperties action in stage.Actions)
            {
                if (action.Projectile != null && !projectiles.Contains(action.Projectile))
                {
                    projectiles.Add(action.Projectile);
                }
            }
        }

        for (int i = 0; i < projectiles.Count; i++)
        {
            ProjectilesManager.Instance.InitializePool(projectiles[i], 10);
        }

        _loadedCharacter = true;

        if(_stats != null)
        {
            // Each damage event reported by the stats makes the sprite blink.
            _stats.OnTakeDamage.AddListener((damage) => { TakeDamage(); });
        }

        if(_shieldPrefab != null)
        {
            _shieldAnimator = Instantiate(_shieldPrefab, transform).GetComponent<Animator>();
            // The shield becomes a child of the boss, so the offset is local to it.
            _shieldAnimator.transform.localPosition = _shieldOffset;
        }
    }

    /// <summary>
    /// Zeroes the velocity. ChangeStage calls it because StartRoutine can stop MoveRoutine before
    /// that routine clears the velocity itself.
    /// </summary>
    public void Stop()
    {
        _rigidbody.velocity = Vector2.zero;
    }

    private void TakeDamage()
    {
        _blinker.Blink(0);
    }

    public void AngleBurst(BossAIDucanTankProperties action)
    {
        StartRoutine(SemicircleAttackRoutine(action));
    }

    public void Hide(BossAIDucanTankProperties action)
    {
        StartRoutine(HideRoutine(action));
    }

    public void WaitWipe(BossAIDucanTankProperties action)
    {
        StartRoutine(WaitWipeRoutine(action));
    }

    public void Show(BossAIDucanTankProperties action)
    {
        StartRoutine(ShowRoutine(action));
    }

    public void Move(BossAIDucanTankProperties action)
    {
        StartRoutine(MoveRoutine(action));
    }

    private IEnumerator MoveRoutine(BossAIDucanTankProperties action)
    {
        // Moves toward the center horizontally. For example, a boss right of center gets a sign of
        // 1, so movX is -1 and it moves left. Mathf.Sign(0) is 1, so a boss exactly at the center
        // moves left.
        float movX = -Mathf.Sign(transform.position.x - _center.position.x);
        _rigidbody.velocity = (Vector3.right * movX).normalized * _speed;
        float t = 0f;
        // Walks for a random time between 1 and 1.2 seconds.
        float walkTime = Random.Range(1, 1.2f);
        while(t < walkTime)
        {
            yield return null;
            t += Time.deltaTime;
            // Only the x axis is compared, because y and z are zeroed on both points. The walk
            // ends early once the boss is more than 4 units from the center, for example after
            // overshooting it.
            Vector3 pos = transform.position;
            pos.y = 0;
            pos.z = 0;
            var centerX = _center.position;
            centerX.z = 0;
            centerX.y = 0;

            if(Vector3.Distance(pos, centerX) > 4)
            {
                break;
            }
        }
        // Reached both when the walk time runs out and after the early break, so the boss always
        // stops before the action ends.
        _rigidbody.velocity = Vector3.zero;
        OnEndAction.Trigger();
    }

    private IEnumerator ShowRoutine(BossAIDucanTankProperties action)
    {
        _bossAnimator.SetBool(HIDE, false);
        if (_shieldAnimator != null)
        {
            _shieldAnimator.Play("Deactivate");
        }
        // The shield turns off at once, but the block from HideRoutine is released only after
        // action.Time.
        yield return new WaitForSeconds(action.Time);
        _data.CanTakeDamage.Release(SHOWHIDEKEY);
        OnEndAction.Trigger();
    }

    private IEnumerator WaitWipeRoutine(BossAIDucanTankProperties action)
    {
        // Checks every 0.1 seconds whether any spawned enemy is still alive. Null entries count as
        // gone, so an empty list ends the wait after the first check.
        bool wipe = false;
        while (!wipe)
        {
            yield return new WaitForSeconds(0.1f);
            wipe = true;
            foreach (var item in _boss.BaseBoss.CurrentSpawnedEnemies)
            {
                if(item != null && item.Alive)
                {
                    wipe = false;
                    break;
                }
            }
        }

        OnEndAction.Trigger();
    }

    public void Idle(BossAIDucanTankProperties action)
    {
        StartRoutine(IdleRoutine(action));
    }

    private IEnumerator IdleRoutine(BossAIDucanTankProperties action)
    {
        // HideRoutine resets this trigger, so an Idle request that is still pending cannot play
        // over the hidden state.
        _bossAnimator.SetTrigger(IDLE);
        yield return new WaitForSeconds(action.Time);
        OnEndAction.Trigger();
    }

    private IEnumerator HideRoutine(BossAIDucanTankProperties action)
    {
        _bossAnimator.ResetTrigger(IDLE);
        _bossAnimator.SetBool(HIDE, true);
        if (_shieldAnimator != null)
        {
            _shieldAnimator.Play("Activate");
        }

        yield return new WaitForSeconds(action.AnticipationTime);
        // Damage is blocked only after the anticipation, and the action ends while the block is
        // still in place. It lasts until ShowRoutine releases the same key.
        _data.CanTakeDamage.Block(SHOWHIDEKEY);
        OnEndAction.Trigger();
    }

    public void Spawn(BossAIDucanTankProperties action)
    {
        StartRoutine(SpawnRoutine(action));
    }

    private IEnumerator SpawnRoutine(BossAIDucanTankProperties action)
    {
        _bossAnimator.Play(SPAWN, 0, 0f);

        yield return new WaitForSeconds(action.AnticipationTime);
        // Minions spawn at the arena center, not at the boss's position.
        _boss.BaseBoss.Spawn(this, _center.position);

        yield return new WaitForSeconds(action.AfterActionTime);
        OnEndAction.Trigger();
    }

    private IEnumerator SemicircleAttackRoutine(BossAIDucanTankProperties action)
    {
        // A HandIndex of -1 picks hand 0 or 1 at random, since the integer Range excludes its
        // upper bound. The index is then used in _customShotOrigins.
        int handIndex = action.HandIndex == -1 ? Random.Range(0, 2) : action.HandIndex;
        _bossAnimator.SetInteger("HandIndex", handIndex);
        _bossAnimator.SetTrigger("Shot");

        yield return new WaitForSeconds(action.AnticipationTime);
        Vector2 shotDirection = Vector2.down;
        float incrementAngle = action.ArchAngle / action.ShotCount;
        // The fan starts from straight down. Hand 0 rotates back by half the arch and steps
        // forward, and hand 1 mirrors it. Example: ArchAngle 60 and ShotCount 3 give a step of 20.
        // Hand 0 starts at -30 and fires at -10, 10 and 30.
        shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, ((handIndex == 0 ? -action.ArchAngle : action.ArchAngle) / 2f));
        for (int i = 0; i < action.ShotCount; i++)
        {
            shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, handIndex == 0 ? incrementAngle : -incrementAngle);
            Shot(action.Projectile, shotDirection, _equipedWeapons[0], _customShotOrigins[handIndex].position + (Vector3)(shotDirection.normalized * action.StartPointOffset));
            _bossAnimator.Play(ATTACK_1_SHOT, 0, 0f);
            yield return new WaitForSeconds(action.ShotInterval);
        }
        _bossAnimator.Play(ATTACK_1_END, 0, 0f);
        yield return new WaitForSeconds(action.AfterActionTime);
        OnEndAction.Trigger();
    }

    private void Update()
    {
    }

    private void Shot(GameObject shotPrefab, Vector3 direction, RuntimeWeapon weapon, Vector3 shotPoint)
    {
        ProjectileBase projectile = ProjectilesManager.Instance.GetProjectile(shotPrefab).GetComponent<ProjectileBase>();
        projectile.onFinishBehaviour.AddListener((go) =>
        {
            ProjectilesManager.Instance.ReleaseProjectile(shotPrefab, go);
        });
        projectile.transform.parent = null;
        projectile.gameObject.SetActive(true);
        DamageInfo damageInfo = new DamageInfo(weapon, false, false, false);
        projectile.StartBehaviour(damageInfo, shotPoint, direction);
    }

    public void AutomaticShot(BossAIDucanTankProperties action)
    {
        StartRoutine(AutomaticShotRoutine(action));
    }

    private IEnumerator AutomaticShotRoutine(BossAIDucanTankProperties action)
    {
        if (_playerTransform == null)
        {
            _playerTransform = FindObjectOfType<LevelManager>().Player.transform;
        }

        int handIndex = action.HandIndex == -1 ? Random.Range(0, 2) : action.HandIndex;
        _bossAnimator.Play(ATTACK_2_START, 0, 0f);

        // The chosen hand's effect appears at the start of the anticipation, before any shot.
        Instantiate(action.Vfx, _customShotOrigins[handIndex].position, Quaternion.identity);

        yield return new WaitForSeconds(action.AnticipationTime);
        _bossAnimator.Play(ATTACK_2_SHOT, 0, 0f);

        for (int i = 0; i < action.ShotCount; i++)
        {
            // The aim is recomputed for each shot, so the burst follows the player as they move.
            Shot(action.Projectile, BlitzHelpers.GetDirectionNormalized(_customShotOrigins[handIndex].position,
                _playerTransform.position), _equipedWeapons[0], _customShotOrigins[handIndex].position);
            yield return new WaitForSeconds(action.ShotInterval);
        }
        _bossAnimator.Play(ATTACK_2_END, 0, 0f);
        yield return new WaitForSeconds(action.AfterActionTime);
        OnEndAction.Trigger();
    }

    public void ChangeStage(float loopTime, bool changeGraphic)
    {
        StartRoutine(ChangeStageRoutine(loopTime,changeGraphic));
        Stop();
    }

    private IEnumerator ChangeStageRoutine(float loopTime, bool changeGraphics)
    {
        if (_shieldAnimator != null)
        {
            _shieldAnimator.Play("Deactivate");
        }

        // Damage is blocked for one frame while the animator flags change, then released before
        // the action ends.
        _data.CanTakeDamage.Block(CHANGE_STATE);
        _bossAnimator.ResetTrigger(HIT);
        _bossAnimator.SetBool(HIDE, false);

        if(changeGraphics)
        {
            // Broken is only ever set here, never cleared.
            _bossAnimator.SetBool(BROKEN, true);
        }

        yield return null;
        _data.CanTakeDamage.Release(CHANGE_STATE);
        OnEndAction.Trigger();
    }

    private void StartRoutine(IEnumerator newRoutine)
    {
        if (_currentRoutine != null)
        {
            StopCoroutine(_currentRoutine);
        }

        _currentRoutine = StartCoroutine(newRoutine);
    }



    /// <summary>
    /// Stops the running action and destroys the boss object without triggering OnEndAction.
    /// </summary>
    public void Death()
    {
        if (_currentRoutine != null)
        {
            StopCoroutine(_currentRoutine);
        }
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        // Draws the boss range and the spawner's gizmos.
        _boss.BossRange.DrawAsArea(transform.position, Color.magenta, new Color(0.7f, 0f, 0.7f));


        _boss.BaseBoss.DrawGizmos();
    }

    public EventSlot OnEndAction = new EventSlot();
}
