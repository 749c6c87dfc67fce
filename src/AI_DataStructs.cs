/*
 * Serializable AI settings: per-state area radius and speed, patrol parameters, and the Aggression
 * meter that AISystem raises on damage and patrol and spends on seeking and attacks.
 */
using UnityEngine;

[System.Serializable]
public class AIState
{
    [SerializeField] public float AreaRadius = 4;
    [SerializeField] public float _movementSpeed = 2;
}
[System.Serializable]
public class PatrolProperties
{
    [SerializeField] public MinMax PatrolDistance;
    [SerializeField] public MinMax PatrolInterval;
    [SerializeField] public int PatrolPointsCount = 2;
}

[System.Serializable]
public struct Aggression
{
    [Tooltip("Randomized at level start")]
    public float    current;

    public float          max;
    public float        thresholdSnD;
    public float        costSnD;
    public float        costAttack;
    
    public float        regenPatrol;

    public float        onDamageIncrement;

    public bool HaveAgression() => current > 0;
    public void OnTakeDamage()
    {
        current = Mathf.Clamp(current+onDamageIncrement, 0, max);
    }

    public void Attack()
    {
        current = Mathf.Clamp(current - costAttack, 0, max);
    }

    public bool SeekAndDestroy(float deltaTime)
    {
        if(current <= 0) return false;

        // The clamp limits the amount subtracted, not the result, so current can fall below zero;
        // HaveAgression then reports false.
        current -= Mathf.Clamp(costSnD*deltaTime, 0, max);
        return true;
    }

    /// <summary>
    /// Regeneration is not clamped to max. Example: current 1, regenPatrol 0.5 and thresholdSnD 3
    /// make this return true after 4 seconds.
    /// </summary>
    public bool Patrol(float deltaTime)
    {
        current += regenPatrol*deltaTime;
        if(current >= thresholdSnD)
        {
            return true;
        }

        return false;
    }

    public void ConsumeSeekAndDestroy()
    {
        current -= Mathf.Clamp(costSnD*Time.deltaTime, 0, max);
    }
    public void ConsumeAttack()
    {
        current = Mathf.Clamp(current - costAttack, 0, max);
    }
}
