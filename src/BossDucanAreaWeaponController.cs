/*
 * Runs a boss's actions one coroutine at a time. Each public action method passes its routine to
 * StartRoutine, which stops whatever routine is running first. A routine plays animator states,
 * waits on the action's timing values and fires pooled projectiles through Shot. Every routine
 * except DeathRoutine ends by triggering OnEndAction, so the caller knows when to pick the next
 * action. OnLoadCharacter must run before any attack, because the attacks read _equipedWeapons[0]
 * and the projectile pools it creates.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossDucanAreaWeaponController : WeaponsController
{
    private const string ATTACK_1_START = "PrepareAttack1Start";
    private const string ATTACK_1_STARTLOOP = "PrepareAttack1Loop";
    private const string ATTACK_1_SHOT = "Attack1";
    private const string ATTACK_1_END = "Attack1End";

    private const string ATTACK_2_START = "PrepareAttack2Start";
    private const string ATTACK_2_STARTLOOP = "PrepareAttack2Loop";
    private const string ATTACK_2_SHOT = "Attack2Loop";
    private const string ATTACK_2_END = "Attack2End";

    private const string CHANGE_STAGE_LOOP = "ChangeStage";
    private const string CHANGE_STAGE_END = "ChangeStageEnd";

    private const string SPAWN = "Spawn";
    private const string IDLE = "Idle";
    private const string DEATH = "Death";
    private const string HIDE = "Hide";
    private const string SHOW = "Show";

    [Header("Boss references")]
    [SerializeField] private Animator _bossAnimator;
    [SerializeField] private BossAIDucanArea _boss;

    [Header("Boss properties")]
    [SerializeField] private Transform _playerTransform;
    [SerializeField] private Transform[] _customShotOrigins;

    /// <summary>
    /// Handle of the routine now running. StartRoutine stops it before starting another, so two
    /// actions never overlap.
    /// </summary>
    private Coroutine _currentRoutine;

    public override void OnLoadCharacter(CharacterSheet character)
    {
        for (int i = 0; i < character.StartEquipedWeapons.Count; i++)
        {
            _equipedWeapons.Add(new RuntimeWeapon(character.StartEquipedWeapons[i]));
        }

        // Gathers each distinct projectile prefab from every action of every stage. Actions with
        // no projectile are skipped, and the Contains check keeps duplicates out, so each prefab's
        // pool is set up once.
        List<GameObject> projectiles = new List<GameObject>();
        foreach (BossAreaDucanStage stage in _boss.Stages)
        {
            foreach (BossAIDucanProperties action in stage.Actions)
            {
                if(action.Projectile != null && !projectiles.Contains(action.Projectile))
                {
                    projectiles.Add(action.Projectile);
                }
            }
        }

        for (int i = 0; i < projectiles.Count; i++)
        {
            // Pools ten instances of each gathered prefab before any attack asks
            // ProjectilesManager for one.
            ProjectilesManager.Instance.InitializePool(projectiles[i], 10);
        }

        _loadedCharacter = true;

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SemicircleAttack(BossAIDucanProperties action)
    {
        StartRoutine(SemicircleAttackRoutine(action));
    }

    public void Hide(BossAIDucanProperties action)
    {
        StartRoutine(HideRoutine(action));
    }

    public void Idle(BossAIDucanProperties action)
    {
        StartRoutine(IdleRoutine(action));
    }

    private IEnumerator IdleRoutine(BossAIDucanProperties action)
    {
        yield return new WaitForSeconds(action.IdleTime);
        OnEndAction.Trigger();
    }

    private IEnumerator HideRoutine(BossAIDucanProperties action)
    {
        _bossAnimator.Play(HIDE, 0, 0f);

        // Damage is blocked only after the anticipation delay, under the "Invulnerable" key. The
        // same key is released after InvulnerableTime, just before the boss is shown again and the
        // action ends.
        yield return new WaitForSeconds(action.InvulnerableAntecipation);
        _data.CanTakeDamage.Block("Invulnerable");
        yield return new WaitForSeconds(action.InvulnerableTime);
        _data.CanTakeDamage.Release("Invulnerable");
        Show();
        OnEndAction.Trigger();
    }

    public void Show()
    {
        _bossAnimator.Play(SHOW, 0, 0f);
    }

    public void Spawn(BossAIDucanProperties action)
    {
        StartRoutine(SpawnRoutine(action));
    }

    private IEnumerator SpawnRoutine(BossAIDucanProperties action)
    {
        _bossAnimator.Play(SPAWN, 0, 0f);

        yield return new WaitForSeconds(action.SpawnAntecipation);
        // The boss spawns its minions at this controller's current position, passing this
        // controller along.
        _boss.BaseBoss.Spawn(this, transform.position);

        yield return new WaitForSeconds(action.SpawnAnimationTime);
        OnEndAction.Trigger();
    }

    private IEnumerator SemicircleAttackRoutine(BossAIDucanProperties action)
    {
        _bossAnimator.Play(ATTACK_1_START, 0, 0f);
        yield return new WaitForSeconds(action.SemicircleAntecipation);

        // The player transform is looked up through LevelManager on first use and cached in the
        // field. Later attacks skip the search.
        if(_playerTransform == null)
        {
            _playerTransform = FindObjectOfType<LevelManager>().Player.transform;
        }

        // The fan is aimed from the first shot origin toward the player. It is first rotated back
        // by half the arch, then each shot adds one step before firing. Example: ArchAngle 90 and
        // ShotCount 5 give a step of 18, a start of -45, and shots at -27, -9, 9, 27 and 45.
        Vector2 shotDirection = _playerTransform.position - _customShotOrigins[0].position;
        float incrementAngle = action.ArchAngle / action.ShotCount;
        shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, -action.ArchAngle / 2f);
        for (int i = 0; i < action.ShotCount; i++)
        {
            shotDirection = BlitzHelpers.Rotate2DVector(shotDirection, incrementAngle);
            Debug.DrawRay(transform.position, shotDirection * 10f, Color.red, 0.5f);
            // Each projectile starts StartPointOffset units out from the origin along its own
            // direction, not at the origin itself.
            Shot(action.Projectile, shotDirection, _equipedWeapons[0], _customShotOrigins[0].position + (Vector3)(shotDirection.normalized * action.StartPointOffset));
            _bossAnimator.Play(ATTACK_1_SHOT, 0, 0f);
            yield return new WaitForSeconds(action.ShotInterval);
        }
        _bossAnimator.Play(ATTACK_1_END, 0, 0f);
        yield return new WaitForSeconds(action.SemicircleEndAnimationTime);
        OnEndAction.Trigger();
    }

    /// <summary>
    /// Takes a pooled instance of the prefab and registers a listener that returns it to that
    /// prefab's pool when its behaviour finishes. It then detaches and activates the instance and
    /// starts it with damage info built from the given weapon.
    /// </summary>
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
    /// <summary>
    /// Target points of the current spread attack. They are kept as a field so OnDrawGizmos can
    /// draw them while the attack runs, and are cleared at its start and end.
    /// </summary>
    List<Vector3> _spreadShotPoints = new List<Vector3>();
    public void SpreadAttack(BossAIDucanProperties action)
    {
        StartRoutine(SpreadAttackRoutine(action));
    }

    private IEnumerator SpreadAttackRoutine(BossAIDucanProperties action)
    {
        _bossAnimator.Play(ATTACK_2_START, 0, 0f);
        yield return new WaitForSeconds(action.SpreadAntecipation);
        _bossAnimator.Play(ATTACK_2_SHOT, 0, 0f);
        if (_playerTransform == null)
        {
            _playerTransform = FindObjectOfType<LevelManager>().Player.transform;
        }
        _spreadShotPoints.Clear();
        // The first target is the player's position at this moment. The other ShotCount - 1
        // targets lie in random directions around the boss, at a distance drawn from BossRange.
        _spreadShotPoints.Add(_playerTransform.position);
        for (int i = 0; i < action.ShotCount - 1; i++)
        {
            _spreadShotPoints.Add(transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f).normalized * _boss.BossRange.RandomValue());
        }

        for (int i = 0; i < action.ShotCount; i++)
        {
            // The wait comes before each shot, so the first projectile appears one ShotInterval
            // after the animation switches.
            yield return new WaitForSeconds(action.ShotInterval);
            // A zero direction is passed because each projectile is placed straight at its target
            // point.
            Shot(action.Projectile, Vector3.zero, _equipedWeapons[0], _spreadShotPoints[i]);
        }
        _bossAnimator.Play(ATTACK_2_END, 0, 0f);
        yield return new WaitForSeconds(action.SpreadEndAnimationTime);
        OnEndAction.Trigger();
        _spreadShotPoints.Clear();
    }

    public void ChangeStage(float loopTime, float endTime)
    {
        StartRoutine(ChangeStageRoutine(loopTime, endTime));
    }

    private IEnumerator ChangeStageRoutine(float loopTime, float endTime)
    {
        // The animation state name doubles as the block key. Damage stays blocked through both the
        // loop and end animations and is released just before OnEndAction.
        _data.CanTakeDamage.Block(CHANGE_STAGE_LOOP);
        _bossAnimator.Play(CHANGE_STAGE_LOOP, 0, 0f);
        yield return new WaitForSeconds(loopTime);
        _bossAnimator.Play(CHANGE_STAGE_END, 0, 0f);
        yield return new WaitForSeconds(endTime);
        _data.CanTakeDamage.Release(CHANGE_STAGE_LOOP);
        OnEndAction.Trigger();
    }

    private void StartRoutine(IEnumerator newRoutine)
    {
        if(_currentRoutine != null)
        {
            StopCoroutine(_currentRoutine);
        }

        _currentRoutine = StartCoroutine(newRoutine);
    }



    public void Death(float deathTime)
    {
        StartRoutine(DeathRoutine(deathTime));
    }

    /// <summary>
    /// Plays the death animation and waits, but does not trigger OnEndAction.
    /// </summary>
    private IEnumerator DeathRoutine(float deathTime)
    {
        _bossAnimator.Play(DEATH, 0, 0f);
        yield return new WaitForSeconds(deathTime);
    }

    private void OnDrawGizmos()
    {
        // Draws the boss range, any pending spread targets in magenta, then the spawner's own
        // gizmos.
        _boss.BossRange.DrawAsArea(transform.position, Color.magenta, new Color(0.7f, 0f, 0.7f));

        Gizmos.color = Color.magenta;
        foreach (var point in _spreadShotPoints)
        {
            Gizmos.DrawSphere(point, 0.2f);
        }
        Gizmos.color = Color.white;

        _boss.BaseBoss.DrawGizmos();
    }

    public EventSlot OnEndAction = new EventSlot();
}
