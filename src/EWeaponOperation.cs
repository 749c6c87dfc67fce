/// <summary>
/// Three weapon operations, craft, rankUp and traitUp, numbered 0 to 2.
/// </summary>
public enum EWeaponOperation
{
	craft,
	rankUp,
	traitUp
}
