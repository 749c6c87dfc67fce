/// <summary>
/// Three cutscene triggers: an area, a section start, or enemies defeated.
/// </summary>
public enum ECutsceneTriggerType
{
    area,
    onSectionStart,
    onEnemiesDefeated
}
