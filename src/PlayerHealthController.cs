/*
 * Player health kept in the global player stats rather than in this component, so every instance
 * reads and writes the same values.
 */
using UnityEngine;

public class PlayerHealthController : HealthController
{
    public override float CurrentHealth()
    {
        return GlobalStatsManager.PlayerStats.Health;
    }

    public override float MaxHealth()
    {
        return GlobalStatsManager.PlayerStats.MaxHealth;
    }

    public override void SetCurrentHealth(float value)
    {
        GlobalStatsManager.PlayerStats.Health = value;
    }

    public override void SetMaxHealth(float value)
    {
        GlobalStatsManager.PlayerStats.MaxHealth = value;
    }

    public override void TakeDamage(float damage)
    {
        // Not clamped: health can drop below zero, and StatsController treats zero or less as
        // death.
        GlobalStatsManager.PlayerStats.Health -= damage;
    }

    public override void Cure(float cure)
    {
        // Clamped to the range 0 to MaxHealth: 90 plus 30 with a max of 100 gives 100.
        GlobalStatsManager.PlayerStats.Health =
            Mathf.Clamp(GlobalStatsManager.PlayerStats.Health + cure, 0f,
                GlobalStatsManager.PlayerStats.MaxHealth);
    }

    public override float HealthPercentage()
    {
        // Health divided by max health: 25 of 100 gives 0.25.
        return GlobalStatsManager.PlayerStats.Health / GlobalStatsManager.PlayerStats.MaxHealth;
    }
}
