/*
 * Stores an AI character's current and maximum health as plain floats. TakeDamage and Cure change
 * the current value without clamping it to zero or to the maximum.
 */
using UnityEngine;

public class AIHealthController : HealthController
{
    private float _health;
    private float _maxHealth;

    public override float CurrentHealth()
    {
        return _health;
    }

    public override float MaxHealth()
    {
        return _maxHealth;
    }

    public override void SetCurrentHealth(float value)
    {
        _health = value;
    }

    public override void SetMaxHealth(float value)
    {
        _maxHealth = value;
    }

    public override void TakeDamage(float damage)
    {
        _health -= damage;
    }

    public override void Cure(float cure)
    {
        _health += cure;
    }

    public override float HealthPercentage()
    {
        // Example: 30 of 120 returns 0.25. A maximum of 0 gives infinity or NaN.
        return _health / _maxHealth;
    }
}
