/// <summary>
/// Seven final boss actions, from idle at 0 to walk at 6.
/// </summary>
public enum EFinalBossActions
{
    idle,
    changeElement,
    armorCycle,
    spin,
    dash,
    spawn,
    walk
}
