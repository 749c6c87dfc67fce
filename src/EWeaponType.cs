/// <summary>
/// Three weapon types, primary, secondary and sidearm, numbered 0 to 2.
/// </summary>
public enum EWeaponType
{
	primary,
	secondary,
	sidearm
}
