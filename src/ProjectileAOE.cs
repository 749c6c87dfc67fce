/*
 * Shows a warning marker at a chosen spot, waits, then damages everything inside a circle there
 * and ends. StartBehaviour moves the object to the origin and picks the target point with a thin
 * circle cast along Direction. The target point is the first hit within Range, or the full Range
 * when nothing is hit. The looping warning effect plays at that point while a coroutine waits
 * antecipationDuration seconds. The coroutine then ends the warning effect, runs the circular
 * damage pass, plays the hit effect and calls StopBehaviour.
 */
using System.Collections;
using K10;
using UnityEngine;

public class ProjectileAOE : ProjectileBase
{
    /// <summary>
    /// Shared by every AOE projectile, this value is both the wait in seconds before the blast and
    /// the timeScale value given to the warning animation.
    /// </summary>
    public static float antecipationDuration = 2f;

    [Header("AOE Specific Fields")]
    [SerializeField] protected float _explosionRadius = 1f;
    [SerializeField] protected EffectData _explosionAreaAntecipationEffect;

    protected Vector2 _targetArea = Vector2.zero;
    protected Vector2 _startPosition;
    protected Vector2 _lastPosition;
    protected Vector2 _delta;
    protected Transform _transform;
    protected SpriteRenderer _spriteRenderer;
    protected ParticleSystem _particleSystem;
    protected EffectControllerBase _antecipationEffectController;

    private void Awake()
    {
        _transform = this.transform;

        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);

        _startPosition = origin;
        _lastPosition = origin;


        _started = true;

        ProjectCollisionArea();
    }

    private void ProjectCollisionArea()
    {
        // Example: origin (0,0), Direction (3,0), Range 5 and nothing hit gives a target of (5,0);
        // a hit on a collider at (2,0) gives about (2,0) instead.
        RaycastHit2D hit = Physics2D.CircleCast(_lastPosition, 0.1f, Direction, _damageInfo.Range, (int)_possibleHits);
        Vector2 targetPoint = hit.collider == null ? ((Vector2)_transform.position + Direction.normalized * _damageInfo.Range) : hit.point;

        _targetArea = targetPoint;

        StartCoroutine(ProjectileFallCountdown());

        LoopingAnimationEffectParameters parameters = new LoopingAnimationEffectParameters(null, 
            _targetArea, 
            _targetArea, 
            Quaternion.identity);

        _antecipationEffectController = EffectsManager.Instance.PlayLoopingEffect(_explosionAreaAntecipationEffect, parameters, EEffectType.loopingAnimation);
        _antecipationEffectController.GetComponent<Animator>().SetFloat("timeScale", antecipationDuration);
    }

    private void CastAOEDamage()
    {
        // Each collider in the radius is checked, and those without a HitCollider or with an
        // invulnerable target are skipped. The blast effect plays even when nothing was damaged.
        Collider2D[] allCollider = Physics2D.OverlapCircleAll(_targetArea, _explosionRadius, (int)_possibleHits);
        
        if (allCollider.Length > 0)
        {
            for (int i = 0; i < allCollider.Length; i++)
            {
                HitCollider hitCollider = CollisionSystem.Instance.GetHitCollider(allCollider[i]);

                if (hitCollider != null)
                {
                    if (hitCollider.Stats.Invulnerable.Free)
                    {
                        var stats = hitCollider.Stats;
                        // Damage is placed at the target's own position, not at the blast centre.
                        Vector3 hitPointPosition = stats.GetComponent<Transform>().position;
                        
                        stats.TakeDamage(_damageInfo, hitPointPosition, Direction.normalized);
                    }
                }
            }
        }

        OneShotEffectParameters parameters = new OneShotEffectParameters( null,
            _targetArea,
            _targetArea, 
            rotateHitEffect ? _transform.rotation : Quaternion.identity);

        EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
    }

    IEnumerator ProjectileFallCountdown()
    {
        yield return new WaitForSeconds(antecipationDuration);

        // The warning effect's finish event is raised before the damage pass, so the marker ends
        // as the blast lands.
        _antecipationEffectController.OnEffectFinish.Invoke(_antecipationEffectController.gameObject);

        CastAOEDamage();
        StopBehaviour();
    }

    private void OnDrawGizmos()
    {
        // _targetArea stays zero until a target is picked, so nothing is drawn before the first
        // launch.
        if(_targetArea != Vector2.zero)
        {
            Gizmos.DrawSphere(_targetArea, _explosionRadius);
        }
    }
}
