/// <summary>
/// Five boss area states: idle first, then invulnerable, two attacks, then spawn.
/// </summary>
public enum EBossAreaState
{
	idle,
	invulnerable,
	semicircleAttack,
	spreadAttack,
	spawn
}
