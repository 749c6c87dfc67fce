/// <summary>
/// Two values; count is 1, the number of members before it.
/// </summary>
public enum EBossStageChange
{
    health,
    count
}
