/*
 * A continuous beam that re-casts every frame from its own position along Direction until it is
 * stopped. Each frame it finds an end point and registers every damageable target the ray touches
 * in _targetHit. It then lets each target relation apply damage at a fire-rate interval and
 * resizes and rotates the beam sprite. With _stopOnHit the beam ends at the first hit; otherwise
 * it checks every collider on the ray. A looping FMOD sound runs while the beam is active. The hit
 * effect at the end point is created on demand and stopped when the ray hits nothing.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using K10;
using UnityEngine;
using UnityEngine.Events;

public class ProjectileBeam : ProjectileBase
{
    [Header("Beam Fields")]
    [SerializeField] private GameObject _beamSprite;
    [SerializeField] protected EffectData _beamHitEffect;
    [SerializeField, EventRef] private string _soundEffect;

    [HideInInspector] public UnityEvent onConsumeAmmo;

    private Vector2 _endPoint;

    public Vector2 EndPoint
    {
        get { return _endPoint; }
    }

    /// <summary>
    /// Keyed by the target StatsController's instance ID, so one target keeps one relation and one
    /// damage timer for the beam's whole life.
    /// </summary>
    Dictionary<int, TargetBeamRelation> _targetHit = new Dictionary<int, TargetBeamRelation>();
    private bool _applyingDamage;
    private float _count;
    private Transform _transform;
    private Transform _beamSpriteTransform;
    private Transform _instantiatedBeamHitEffectTransform;
    private EffectControllerBase _instantiatedBeamHitEffect;

    private bool _validEffect;
    private EventInstance _soundEffectInstance;

    [SerializeField] bool _stopOnHit;

    private void Awake()
    {
        _transform = transform;
        _beamSpriteTransform = _beamSprite.transform;
    }

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        // Base StartBehaviour is not called, so the beam is not moved to origin and stays where it
        // already is.
        _damageInfo = damageInfo;

        _maxDistance = _damageInfo.Range;

        Direction = direction;

        _started = true;

        _beamSpriteTransform.eulerAngles = new Vector3(_beamSpriteTransform.eulerAngles.x, _beamSpriteTransform.eulerAngles.y, (Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg));
        
        // The sound instance is created only on the first start; later starts restart the same
        // instance.
        if (!_validEffect)
        {
            _soundEffectInstance = RuntimeManager.CreateInstance(_soundEffect);
            _validEffect = true;
        }
        
        _soundEffectInstance.start();
    }

    public override void StopBehaviour()
    {
        _started = false;
        _applyingDamage = false;

        Debug.Log(_soundEffectInstance);
        // The sound fades out instead of cutting off, and the object is then destroyed rather than
        // kept for reuse.
        _soundEffectInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        if (_instantiatedBeamHitEffect != null)
        {
            _instantiatedBeamHitEffect.GetComponent<ParticleSystem>().Stop();
        }
        Destroy(gameObject);
    }
    
    private void OnDestroy()
    {
        // Frees the FMOD instance created in StartBehaviour.
        _soundEffectInstance.release();
    }

    private void OnDisable()
    {
        // Disabling the beam stops it the same way as an explicit stop.
        StopBehaviour();
    }

    #region Different types of beam logic

    void HitOne()
    {
        // Casts a single ray, so only the nearest collider in Range counts.
        RaycastHit2D hit = Physics2D.Raycast(_transform.position, Direction.normalized, _damageInfo.Range, (int)_possibleHits);

        if (hit.collider != null)
        {
            _endPoint = hit.point;

            HitCollider col = CollisionSystem.Instance.GetHitCollider(hit.collider);
            if (col != null)
            {
                int id = col.Stats.GetInstanceID();

                // A target hit again only renews its relation, and damage timing stays with
                // TargetBeamRelation.Update. A new target takes damage at once in the relation's
                // constructor.
                if (_targetHit.ContainsKey(id))
                {
                    _targetHit[id].RenovateHit();
                }
                else
                {
                    _targetHit.Add(id, new TargetBeamRelation(col.Stats, _damageInfo, this));
                }

                // Raised every frame the ray touches a damageable target, so ammo drains for as
                // long as the beam stays on a target.
                onConsumeAmmo.Invoke();
            }
            // apply beam effect to endPoint

            if (_instantiatedBeamHitEffect == null)
            {
                InstantiateBeamEffect();
            }

            _instantiatedBeamHitEffectTransform.position = _endPoint;
            _instantiatedBeamHitEffectTransform.eulerAngles = new Vector3(_beamSpriteTransform.eulerAngles.x, _beamSpriteTransform.eulerAngles.y, (Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg));
        }
        else
        {
            _applyingDamage = false;
            // On a miss the end point is full range along Direction, and the effect reference is
            // cleared so the next hit creates a new effect.
            _endPoint = (Vector2)_transform.position + Direction.normalized * _maxDistance;

            // stop effect
            if (_instantiatedBeamHitEffect != null)
            {
                _instantiatedBeamHitEffect.GetComponent<ParticleSystem>().Stop();
                _instantiatedBeamHitEffect = null;
            }
        }
    }

    void HitAll()
    {
        // logica de hitAll
        RaycastHit2D[] hits = Physics2D.RaycastAll(_transform.position, Direction.normalized, _damageInfo.Range, (int)_possibleHits);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                // Every hit is processed, so _endPoint and the effect end up at the last point in
                // the hit array.
                _endPoint = hits[i].point;

                HitCollider col = CollisionSystem.Instance.GetHitCollider(hits[i].collider);
                if (col != null)
                {
                    int id = col.Stats.GetInstanceID();

                    if (_targetHit.ContainsKey(id))
                    {
                        _targetHit[id].RenovateHit();
                    }
                    else
                    {
                        _targetHit.Add(id, new TargetBeamRelation(col.Stats, _damageInfo, this));
                    }

                    onConsumeAmmo.Invoke();
                }
                // apply beam effect to endPoint

                if (_instantiatedBeamHitEffect == null)
                {
                    InstantiateBeamEffect();
                }

                _instantiatedBeamHitEffectTransform.position = _endPoint;
                _instantiatedBeamHitEffectTransform.eulerAngles = new Vector3(_beamSpriteTransform.eulerAngles.x, _beamSpriteTransform.eulerAngles.y, (Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg));
            }
        }

        // Only when the ray touches nothing at all does the beam reset to full length and stop its
        // hit effect.
        if (hits.Length == 0)
        {
            _applyingDamage = false;
            _endPoint = (Vector2)_transform.position + Direction.normalized * _maxDistance;

            // stop effect
            if (_instantiatedBeamHitEffect != null)
            {
                _instantiatedBeamHitEffect.GetComponent<ParticleSystem>().Stop();
                _instantiatedBeamHitEffect = null;
            }
        }
    }
    #endregion

    public override void Update()
    {
        if (!_started)
            return;

        if (_stopOnHit)
        {
            HitOne();
        }
        else
        {
            HitAll();
        }

        // Relations stay in the dictionary after the ray leaves a target; they just stop dealing
        // damage until RenovateHit reactivates them.
        foreach (var hit in _targetHit)
        {
            hit.Value.Update(Time.deltaTime);
        }

        // resizes the beam based on where the endpoint is
        _beamSpriteTransform.localScale = new Vector3(_stopOnHit ? Vector2.Distance(_transform.position, _endPoint) : 100, _beamSpriteTransform.localScale.y, _beamSpriteTransform.localScale.z);

        // Without _stopOnHit the sprite is stretched to a fixed length of 100 instead of the
        // distance to the end point.
        _beamSpriteTransform.eulerAngles = new Vector3(_beamSpriteTransform.eulerAngles.x, _beamSpriteTransform.eulerAngles.y, (Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg));

        Debug.DrawLine((Vector2)_transform.position, _endPoint, Color.black);
    }

    void InstantiateBeamEffect()
    {
        OneShotEffectParameters parameters = new OneShotEffectParameters(_transform,
            Vector2.zero,
            _transform.position,
            _beamSpriteTransform.rotation,
            -1f);

        _instantiatedBeamHitEffect = EffectsManager.Instance.PlayLoopingEffect(_beamHitEffect, parameters, EEffectType.oneShot);
        _instantiatedBeamHitEffectTransform = _instantiatedBeamHitEffect.transform;
    }
}

public class TargetBeamRelation
{
    public StatsController Stat;
    public float LastTime;
    /// <summary>
    /// FireRate is treated as hits per minute; for example, FireRate 120 gives 60/120 = 0.5 s
    /// between hits.
    /// </summary>
    public bool CanHit => (Time.time - LastTime) >= (60f / DamageInfo.FireRate);
    public DamageInfo DamageInfo;
    public ProjectileBeam Beam;
    public bool Active = true;

    /// <summary>
    /// Links one target to one beam; the constructor deals the first hit at once.
    /// </summary>
    public TargetBeamRelation(StatsController stat, DamageInfo damageInfo, ProjectileBeam beam)
    {
        Stat = stat;
        DamageInfo = damageInfo;
        Beam = beam;

        DoDamage();
    }

    public void RenovateHit()
    {
        Active = true;
    }

    public void Update(float deltaTime)
    {
        if (CanHit)
        {
            DoDamage();
        }
    }

    /// <summary>
    /// Active is cleared after each hit and set again only by RenovateHit. A target therefore takes
    /// a further hit only when the beam touched it again since the last hit and the interval has
    /// passed.
    /// </summary>
    public void DoDamage()
    {
        if (!Active) return;
        Active = false;

        LastTime = Time.time;

        Stat.TakeDamage(DamageInfo, Beam.EndPoint, Beam.Direction.normalized);
    }
}
