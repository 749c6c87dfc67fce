/// <summary>
/// Two projectile kinds, with hitscan at 0 and projectile at 1.
/// </summary>
public enum EProjectileType
{
	hitscan,
	projectile
}
