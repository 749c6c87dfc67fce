/// <summary>
/// Eight tank boss states, with idle at 0 and show last at 7.
/// </summary>
public enum EBossTankState
{
    idle,
    hide,
    angleBurst,
    automaticShot,
    spawn,
    waitEnemyWipe,
    move,
    show
}
