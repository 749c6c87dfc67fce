/*
 * Base for all projectile kinds, holding the hit layers, hit effect, damage info and direction. A
 * caller starts a projectile with StartBehaviour, and the projectile ends itself through
 * StopBehaviour, which reports to onFinishBehaviour.
 */
using K10;
using UnityEngine;

public class ProjectileBase : MonoBehaviour
{
    [Header("Base Fields")]
    [SerializeField] protected LayerMask _possibleHits;
    [SerializeField] protected EffectData _hitEffect;
    [SerializeField] public bool rotateHitEffect;
    [HideInInspector] public UnityEventGameObject onFinishBehaviour;

    public Vector2 Direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    protected float _maxDistance;
    protected bool _started;
    private Vector2 _direction;
    protected DamageInfo _damageInfo;

    public virtual void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        _damageInfo = damageInfo;
        // Range doubles as the travel limit that subclasses compare against.
        _maxDistance = _damageInfo.Range;

        transform.position = origin;
        Direction = direction;
    }

    public virtual void StopBehaviour()
    {
        _started = false;
        // Listeners are removed after firing, so anyone reusing this projectile must subscribe
        // again before each start.
        onFinishBehaviour.Invoke(gameObject);
        onFinishBehaviour.RemoveAllListeners();
    }

    public virtual void Update() { }
}
