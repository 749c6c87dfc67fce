/*
 * A short melee swing: for _duration seconds, it damages every target inside a box turned to face
 * Direction at the projectile's position. Each target is damaged at most once per swing, and each
 * hit plays an effect at that target's position.
 */
using System.Collections.Generic;
using K10;
using UnityEngine;

public class ProjectileMelee : ProjectileBase
{
    [Header("Melee Fields")]
    [SerializeField] protected float _duration = 0.5f;
    [SerializeField] protected Vector2 _colliderSize;
    
    protected List<StatsController> _hitObjects = new List<StatsController>();
    protected Transform _transform;
    protected SpriteRenderer _spriteRenderer;
    protected ParticleSystem _particleSystem;
    protected float _count;

    private void Awake()
    {
        _transform = this.transform;

        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);

        // Clearing the list lets targets hit in the previous swing be hit again.
        _hitObjects.Clear();
        _count = 0f;
        _transform.right = direction;

        _started = true;
    }

    public override void Update()
    {
        if (!_started)
            return;

        _count += Time.deltaTime;

        // StopBehaviour runs before the overlap check, so the final frame still deals damage.
        if (_count >= _duration)
        {
            StopBehaviour();
        }

        // The box is rotated by Direction's angle in degrees to match the swing orientation set in
        // StartBehaviour.
        Collider2D[] hitColliders = Physics2D.OverlapBoxAll(_transform.position, _colliderSize, Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg, (int)_possibleHits);
        if (hitColliders.Length != 0)
        {
            for (int i = 0; i < hitColliders.Length; i++)
            {
                HitCollider hitCollider = CollisionSystem.Instance.GetHitCollider(hitColliders[i]);
                if (hitCollider != null)
                {
                    if(hitCollider.Stats.Invulnerable.Free)
                    {
                        StatsController stats = hitCollider.Stats;
                        // Skips targets already damaged this swing, since the overlap check
                        // repeats every frame.
                        if (_hitObjects.Contains(stats))
                        {
                            continue;
                        }

                        Vector3 hitPointPosition = stats.GetComponent<Transform>().position;
                        stats.TakeDamage(_damageInfo, hitPointPosition, Direction.normalized);

                        _hitObjects.Add(stats);

                        OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
                            hitPointPosition,
                            hitPointPosition, rotateHitEffect ? _transform.rotation : Quaternion.identity);

                        EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
                    }
                }
            }
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, _colliderSize);
    }
}
