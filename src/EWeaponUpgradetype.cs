/// <summary>
/// Six weapon upgrade types, from ammo at 0 to special2 at 5.
/// </summary>
public enum EWeaponUpgradetype
{
	ammo,
	shotAmount,
	burstSize,
	fireRate,
	special1,
	special2
}
