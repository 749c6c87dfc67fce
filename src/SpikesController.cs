/*
 * Damages entities in its trigger in one of two modes. Without a weapon, anything staying inside
 * takes hazard damage on every physics step. Once SetDamageProperties has given it a weapon, it
 * instead deals one weapon-based hit on entry. _enemyArea spares enemies and _playerArea spares
 * non-enemies.
 */
using UnityEngine;

public class SpikesController : MonoBehaviour
{
    [SerializeField] private int damage;
    [SerializeField] private bool _enemyArea;
    [SerializeField] private WeaponSheet _weapon;
    [SerializeField] private bool _playerArea;

    public void SetDamageProperties(WeaponSheet weapon)
    {
        _weapon = weapon;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Weapon mode is handled only in OnTriggerEnter2D.
        if (_weapon != null)
        {
            return;
        }

        HitCollider hit = CollisionSystem.Instance.GetHitCollider(collision);

        if(hit != null)
        { 
            StatsController hitStats = hit.Stats;

            if (_enemyArea && hitStats != null && hitStats.IsEnemy)
            {
                return;
            }

            if (_playerArea && hitStats != null && !hitStats.IsEnemy)
            {
                return;
            }

            if (hitStats != null)
            {
                // This runs on each stay callback, so damage keeps coming while the target remains
                // inside.
                hitStats.TakeHazardDamage(damage);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (_weapon == null)
        {
            return;
        }

        HitCollider hit = CollisionSystem.Instance.GetHitCollider(collision);

        if (hit != null)
        {
            StatsController hitStats = hit.Stats;

            if (_enemyArea && hitStats != null && hitStats.IsEnemy)
            {
                return;
            }

            if (_playerArea && hitStats != null && !hitStats.IsEnemy)
            {
                return;
            }

            // Targets whose Invulnerable is not Free take no hit.
            if (hitStats != null && hit.Stats.Invulnerable.Free)
            {
                // Damage, element and elemental buff and nerf come from the weapon; the other
                // factors are fixed, and no direction is given.
                DamageInfo damageInfo = new DamageInfo(_weapon.Damage, 1f, false, false, 1f, _weapon.BaseElementalBuff, _weapon.BaseElementalNerf, false, _weapon.Element, 1f);
                hitStats.TakeDamage(damageInfo, transform.position, Vector2.zero);
            }
        }
    }
}
