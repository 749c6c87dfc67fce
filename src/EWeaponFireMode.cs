/// <summary>
/// Three fire modes, Automatic, Beam and Charge, numbered 0 to 2.
/// </summary>
public enum EWeaponFireMode
{
	Automatic,
	Beam,
	Charge
}
