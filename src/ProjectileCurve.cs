/*
 * Moves a projectile along a path defined by two animation curves. One curve gives the offset
 * along Direction and the other gives the offset along its perpendicular. Both are sampled by time
 * elapsed over _duration. Each frame a circle sweep between the previous and new positions looks
 * for a hit. The projectile stops on a hit or when _duration runs out.
 */
using K10;
using UnityEngine;

public class ProjectileCurve : ProjectileBase
{
    [Header("Curve Fields")]
    [SerializeField] private AnimationCurve _positionX;
    [SerializeField] private AnimationCurve _positionY;
    [SerializeField] private float _stepScaleX = 1f;
    [SerializeField] private float _stepScaleY = 1f;
    [SerializeField] private float _valueScaleX = 3f;
    [SerializeField] private float _valueScaleY = 2f;
    [SerializeField] private float _duration = 3f;
    [SerializeField] [HideInInspector] private bool _localSimulation;
    
    [Header("Projectile Fields")]
    [SerializeField] private float _radius = 0.2f;
    protected Vector2 _startGlobalPosition;
    protected Vector2 _startLocalPosition;

    protected float _timeCount;
    protected Vector2 _lastPosition;
    protected Vector2 _delta;
    protected Transform _transform;

    private void Awake()
    {
        _transform = this.transform;
    }

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);

        _transform.right = Direction.normalized;
        _timeCount = 0f;
        _started = true;

        _lastPosition = _transform.position;
        _startGlobalPosition = (Vector2)_transform.position;
        _startLocalPosition = (Vector2)_transform.localPosition;

        _transform.right = Direction.normalized;
    }

    public override void Update()
    {
        if (!_started)
            return;

        // Completion runs from 0 to 1 over _duration. With the defaults (duration 3, value scales
        // 3 and 2), at 1.5 s the curves are read at 0.5, and their results are scaled by 3 forward
        // and 2 sideways.
        float completion = (_timeCount / _duration);
        
        float x = _positionX.Evaluate(_stepScaleX * completion) * _valueScaleX;
        float y = _positionY.Evaluate(_stepScaleY * completion) * _valueScaleY;
        
        // This is Direction turned 90° counter-clockwise; for Direction (1,0) it is (0,1), so
        // positive Y curve values push the projectile to the left of travel.
        Vector2 normalX = new Vector2(-Direction.y, Direction.x).normalized;

        if (_localSimulation)
        {
            _transform.localPosition = _startLocalPosition + Direction.normalized * x + normalX * y;
        }
        else
        {
            _transform.position = _startGlobalPosition + Direction.normalized * x + normalX * y;
        }

        _delta = new Vector2(_transform.position.x, _transform.position.y) - _lastPosition;
        // Sweeping from the last position along this frame's movement catches colliders the
        // projectile passed between frames.
        RaycastHit2D hit = Physics2D.CircleCast(_lastPosition, _radius, _delta.normalized, _delta.magnitude, (int)_possibleHits);
        _lastPosition = _transform.position;

        if (hit.collider != null)
        {
            HitCollider col = CollisionSystem.Instance.GetHitCollider(hit.collider);
            if(col != null)
            {
                if (col.Stats.Invulnerable.Free)
                {
                    // Invulnerable targets take no damage, but the hit effect still plays and the
                    // projectile still stops.
                    col.Stats.TakeDamage(_damageInfo, hit.point, Direction.normalized);
                }
            }
            
            OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
                hit.point,
                hit.point);

            EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
            StopBehaviour();
        }

        _timeCount += Time.deltaTime;

        if (_timeCount >= _duration)
        {
            StopBehaviour();
        }
    }
}
