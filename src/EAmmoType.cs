/// <summary>
/// Three ammo types, light, medium and heavy, numbered 0 to 2.
/// </summary>
public enum EAmmoType
{
	light,
	medium,
	heavy
}
