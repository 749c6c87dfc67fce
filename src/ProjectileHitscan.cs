using System.Collections;
using K10;
using UnityEngine;

/// <summary>
/// Instant ray: damage is dealt at start, the trail jumps to the end point after a short delay, and
/// then the shot stops.
/// </summary>
public class ProjectileHitscan : ProjectileBase
{
    [Header("Hitscan Fields")]
    [SerializeField] private GameObject _trailObject;
    private Vector2 _startPosition;
    private Vector2 _endPoint;
    private StatsController _targetHit;

    private Transform _transform;

    private void Awake()
    {
        _transform = this.transform;
    }

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);

        _startPosition = origin;

        ProcessHitscan();
    }

    void ProcessHitscan()
    {
        RaycastHit2D hit = Physics2D.Raycast(_transform.position, Direction.normalized, _damageInfo.Range, (int)_possibleHits);

        // Only a hittable, non-invulnerable target ends the ray early. Walls and invulnerable
        // targets leave the end point at full range with no hit effect.
        HitCollider col = CollisionSystem.Instance.GetHitCollider(hit.collider);
        if (col != null && col.Stats.Invulnerable.Free)
        {
            _endPoint = hit.point;

            HitCollider hitCollider = CollisionSystem.Instance.GetHitCollider(hit.collider);
            if (hitCollider != null)
            {
                _targetHit = hitCollider.Stats;
                _targetHit.TakeDamage(_damageInfo, _endPoint, Direction.normalized);
            }

            // apply beam effect to endPoint

            OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
                _endPoint,
                _endPoint, Quaternion.Euler(new Vector3(0,0,(Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg))));

            EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
        }
        else
        {
            _endPoint = (Vector2)_transform.position + Direction.normalized * _maxDistance;
        }
        
        StartCoroutine(MoveTrail());
    }

    /// <summary>
    /// The trail moves after 0.05 s and the shot stops 0.05 s later, so it lasts about 0.1
    /// s.
    /// </summary>
    IEnumerator MoveTrail()
    {
        yield return new WaitForSeconds(0.05f);
        _trailObject.transform.position = _endPoint;
        yield return new WaitForSeconds(0.05f);
        StopBehaviour();
    }
}
