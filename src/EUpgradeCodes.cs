/// <summary>
/// Five upgrade codes, dmg, crit, nerf, ammo and buff, numbered 0 to 4.
/// </summary>
public enum EUpgradeCodes
{
	dmg,
	crit,
	nerf,
	ammo,
	buff
}
