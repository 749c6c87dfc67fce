using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the HitCollider behind a physics collider. Each HitCollider registers the colliders on
/// its own GameObject when it wakes; the instance is made on first use.
/// </summary>
public class CollisionSystem
{
    private static CollisionSystem _instance;

    private readonly Dictionary<Collider2D, HitCollider> _hitColliders = new Dictionary<Collider2D, HitCollider>();

    public static CollisionSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CollisionSystem();
            }

            return _instance;
        }
    }

    public void AddHitCollider(HitCollider hitCollider)
    {
        foreach (Collider2D collider in hitCollider.GetComponents<Collider2D>())
        {
            _hitColliders[collider] = hitCollider;
        }
    }

    /// <summary>
    /// Null for a null collider, an unknown one, or one whose HitCollider is destroyed.
    /// </summary>
    public HitCollider GetHitCollider(Collider2D collider)
    {
        if (collider == null || !_hitColliders.TryGetValue(collider, out HitCollider hitCollider) || hitCollider == null)
        {
            return null;
        }

        return hitCollider;
    }
}
