/*
 * Each frame damages colliders on the chosen layers inside a circle around this object, hitting
 * each one at most once for the component's lifetime. Damage settings come from the inspector,
 * with an optional freeze frame per hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerDamageArea : MonoBehaviour
{
    [Header("Collision")]
    [SerializeField] private float _radius = 2f;
    [SerializeField] private LayerMask _layermask;

    [Header("Damage")]
    [SerializeField] private int _damage = 50;
    [SerializeField] private float _criticalMultiplier;
    [SerializeField] private float _damageScale = 1f;
    [SerializeField] private float _elementalBuff = 1f;
    [SerializeField] private float _elementalNerf = 1f;
    [SerializeField] private bool _isPrecision;
    [SerializeField] private bool _isCritical;
        
    [Header("Extra")]
    [SerializeField] private float _pushForce = 25f;
    [SerializeField] private bool _enhanced;
    [SerializeField] private EElement _element;
    [SerializeField] private bool _freezeFrameOnHit;

    // Control attributes

    private List<Collider2D> colliders = new List<Collider2D>();

    private void Update()
    {
        foreach(Collider2D collider in Physics2D.OverlapCircleAll(transform.position, _radius, _layermask))
        {
            if (!colliders.Contains(collider))
            {
                // The collider is recorded before the hit lookup, so one without a HitCollider is
                // also skipped from then on.
                colliders.Add(collider);
                HitCollider hit = CollisionSystem.Instance.GetHitCollider(collider);

                if (hit != null)
                {
                    DamageInfo damageInfo = new DamageInfo(_damage, _criticalMultiplier, _isPrecision, _isCritical, _damageScale, _elementalBuff, _elementalNerf, _enhanced, _element, _pushForce);
                    // The direction points from the area centre to the target.
                    hit.Stats.TakeDamage(damageInfo, transform.position, (hit.transform.position - transform.position).normalized);

                    if (_freezeFrameOnHit)
                    {
                        TimeController.FreezeFrame();
                    }
                }
            }
        }
    }
}
