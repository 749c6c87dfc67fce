/// <summary>
/// Fifteen traits, with count at 15; DEPRECATED_1 holds slot 6 so that later values stay in place.
/// </summary>
public enum EWeaponTrait
{
	Multishot,
	PrecisionDamage,
	CriticalChance,
	CriticalDamage,
	Range,
	ElementalBuff,
	DEPRECATED_1,
	FireRate,
	BaseDamage,
	Accuracy,
	ShotAmount,
	ElementalNerf,
	TotalAmmo,
	BurstSize,
	BurstFireRate,
	count
}
