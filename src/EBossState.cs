/// <summary>
/// Three boss states: defense, attack and idle, with idle last at 2.
/// </summary>
public enum EBossState
{
	defense,
	attack,
	idle
}
