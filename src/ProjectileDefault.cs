/*
 * Moves a straight projectile with a Rigidbody2D, checking each frame for hits along the path it
 * just travelled. Any collider hit stops it with a hit effect, except a damageable but
 * invulnerable target, which it passes through. After it has travelled _maxDistance from its
 * start, it fades out over a short coroutine and then stops.
 */
using System.Collections;
using K10;
using UnityEngine;

public class ProjectileDefault : ProjectileBase
{ 
    [Header("Default Fields")]
    [SerializeField] protected float _speed;
    [SerializeField] protected float _radius;
    [SerializeField] protected Rigidbody2D _rigidbody;

    protected Vector2 _startPosition;
    protected Vector2 _lastPosition;
    protected Vector2 _delta;
    protected Transform _transform;
    protected SpriteRenderer _spriteRenderer;
    protected ParticleSystem _particleSystem;

    private bool _fading;

    private void Awake()
    {
        _transform = this.transform;

        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);

        _fading = false;

        _startPosition = origin;
        _lastPosition = origin;

        // Enhanced shots fly at twice _speed.
        _rigidbody.velocity = Direction.normalized * (_speed) * (_damageInfo.Enhanced ? 2 : 1);
        _transform.right = _rigidbody.velocity;


        _started = true;
    }

    public override void Update()
    {
        if (!_started)
            return;

        _delta = new Vector2(_transform.position.x, _transform.position.y) - _lastPosition;
        // The sweep runs along the velocity direction for this frame's travel distance, from where
        // the projectile was last frame.
        RaycastHit2D hit = Physics2D.CircleCast(_lastPosition, _radius, _rigidbody.velocity, _delta.magnitude, (int)_possibleHits);
        _lastPosition = _transform.position;

        if(hit.collider != null)
        {
            HitCollider col = CollisionSystem.Instance.GetHitCollider(hit.collider);

            if(col != null)
            {
                // An invulnerable target is ignored completely: no effect plays and the projectile
                // keeps flying.
                if (col.Stats.Invulnerable.Free)
                {
                    col.Stats.TakeDamage(_damageInfo, hit.point, Direction.normalized);
                    
                    OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
                        hit.point,
                        hit.point, rotateHitEffect ? _transform.rotation : Quaternion.identity);

                    EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
                    StopBehaviour();
                }
            }
            else
            {
                // Colliders with no HitCollider, such as walls, stop the projectile with a hit
                // effect.
                OneShotEffectParameters parameters = new OneShotEffectParameters(null ,
                    hit.point,
                    hit.point, rotateHitEffect ? _transform.rotation : Quaternion.identity);

                EffectsManager.Instance.PlayEffect(_hitEffect, parameters, EEffectType.oneShot);
                StopBehaviour();
            }
        }

        // _fading keeps the fade from restarting every frame once range is passed. The projectile
        // keeps moving and can still hit things while it fades.
        if (!_fading && (Vector2.Distance(_lastPosition, _startPosition) >= _maxDistance))
        {
            FadeOutProjectile();
        }
    }

    void FadeOutProjectile()
    {
        _fading = true;
        
        if (_particleSystem != null)
        {
            _particleSystem.Stop();
        }

        if (gameObject.activeSelf)
        {
            StartCoroutine(FadeOutAnimation(0.3f));
        }
    }

    IEnumerator FadeOutAnimation(float duration)
    {
        float count = 0f;

        while (count < duration)
        {
            // Example: with a fixedDeltaTime of 0.02, count grows by 0.06 per physics step. A 0.3
            // duration then ends after 5 steps, with alpha going 0.8, 0.6 and so on, and speed
            // halving each step.
            count += Time.fixedDeltaTime * 3f;
            _spriteRenderer.color = new Color(_spriteRenderer.color.r, _spriteRenderer.color.g, _spriteRenderer.color.b, 1f - (count / duration));
            _rigidbody.velocity = _rigidbody.velocity * 0.5f;
            yield return new WaitForFixedUpdate();
        }

        // Alpha is restored to full so the sprite is visible if this object is started again,
        // since StartBehaviour does not reset it.
        _spriteRenderer.color = new Color(_spriteRenderer.color.r, _spriteRenderer.color.g, _spriteRenderer.color.b, 1f);
        StopBehaviour();
    }
}
