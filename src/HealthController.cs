/*
 * A base health interface that stores nothing: its getters return 0, its setters and damage calls
 * do nothing, and HealthPercentage reports 1, so a plain instance always reads as full health.
 */
using UnityEngine;

public class HealthController : MonoBehaviour
{
    public virtual float CurrentHealth()
    {
        return 0f;
    }

    public virtual float MaxHealth()
    {
        return 0f;
    }

    public virtual void SetCurrentHealth(float value)
    {
        
    }

    public virtual void SetMaxHealth(float value)
    {
        
    }

    public virtual void TakeDamage(float damage)
    {
        
    }

    public virtual void Cure(float cure)
    {
        
    }

    public virtual float HealthPercentage()
    {
        return 1f;
    }
}
