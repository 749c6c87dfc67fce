/*
 * A straight projectile that can pass through damageable targets, damaging each at most once. It
 * keeps ProjectileDefault's movement and hit sweep, but replaces Update, so it has no fade and
 * stops outright at range. A non-damageable collider or an invulnerable target destroys it.
 * Otherwise it keeps flying until the pierce limit is used up.
 */
using System.Collections.Generic;
using K10;
using UnityEngine;

public class ProjectilePierce : ProjectileDefault
{
    [Header("Piercing Fields")]
    [Tooltip("use -1 for infinite piercing")]
    [SerializeField] private int _pierceLimit = -1;
    [SerializeField] private EffectData _pierceEffect;
    
    private List<StatsController> _hitObjects;
    private int pierceCount;
    
    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);
        _hitObjects = new List<StatsController>();
        pierceCount = 0;
    }
    
    public override void Update()
    {
        if (!_started)
            return;

        _delta = new Vector2(_transform.position.x, _transform.position.y) - _lastPosition;
        RaycastHit2D hit = Physics2D.CircleCast(_lastPosition, _radius, _rigidbody.velocity, _delta.magnitude, (int)_possibleHits);
        _lastPosition = _transform.position;
        
        // Range is measured as distance travelled along Direction, not straight-line distance from
        // the start.
        if (Vector2.Dot(_lastPosition - _startPosition, Direction.normalized) >= _maxDistance)
        {
            StopBehaviour();
            return;
        }

        if(hit.collider != null)
        {
            HitCollider col = CollisionSystem.Instance.GetHitCollider(hit.collider);
            
            if(col != null && col.Stats.Invulnerable.Free)
            {
                StatsController stat = col.Stats;
                // A target the projectile is still overlapping on later frames is ignored instead
                // of being damaged again.
                if (!_hitObjects.Contains(stat))
                {
                    stat.TakeDamage(_damageInfo, hit.point, Direction.normalized);
                    _hitObjects.Add(stat);
                    
                    if (_pierceEffect != null)
                    {
                        OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
                            hit.point,
                            hit.point);

                        EffectsManager.Instance.PlayEffect(_pierceEffect, parameters, EEffectType.oneShot);
                    }

                    if (_pierceLimit > -1)
                    {
                        pierceCount += 1;
                        
                        // The limit counts targets passed through, so the projectile stops on the
                        // target after the limit. For example, limit 0 stops on the first target
                        // and limit 2 damages three targets before stopping.
                        if (pierceCount > _pierceLimit)
                        {
                            DestroyProjectileRoutine(hit.point);
                            return;
                        }
                    }
                }
            }
            else
            {
                // Walls and invulnerable targets both end the projectile here.
                DestroyProjectileRoutine(hit.point);
            }
        }
    }

    private void DestroyProjectileRoutine(Vector2 position)
    {
        OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
            position,
            position);

        EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
        StopBehaviour();
    }
}
